/*
 * Wraps the Facebook SDK: Awake publishes this component as a static instance and Start
 * initializes the SDK, with callbacks that only log. Sharing the score and checking login both
 * start a login instead when the user is not logged in. TakeScreenshot is a coroutine that
 * captures the current frame as a PNG, uploads it to the user's photos and logs the response text.
 */
using UnityEngine;
using System.Collections;

public class FacebookManager : MonoBehaviour {

    public static FacebookManager instance;

    string consoleLog;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        InitializeFacebook();
    }
    void InitializeFacebook()
    {
        FB.Init(OnInitComplete, OnHideUnity);
    }

    private void OnInitComplete()
    {
        Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
    }

    private void OnHideUnity(bool isGameShown)
    {
        Debug.Log("Is game showing? " + isGameShown);
    }

    void CallFBLogin()
    {
        FB.Login("email", LoginCallback);
    }

    /// <summary>
    /// A null Error counts as success; on an error, failure is logged only if the SDK also reports
    /// no login.
    /// </summary>
    void LoginCallback(FBResult result)
    {
        if (result.Error == null)
        {
            Debug.Log("Logged In");
        }
        else if (!FB.IsLoggedIn)
        {
            Debug.Log("Failed");
        }
    }

    public void CallFBFeed()
    {
        // When not logged in, a login is started and nothing is posted, so the caller has to call
        // again after the login succeeds.
        if (!FB.IsLoggedIn)
        {
            CallFBLogin();

            return;
        }

        FB.Feed(
        link: "http://games.example/redirect.php?game=kickhero",
        linkName: "KickHero : BestScore " +GameManager.instance.score + " Hits",
        linkCaption: "#KickHero",
        linkDescription: "Tap to kick the a ball and hit the baddies on the way!",
        picture: "http://cdn.games.example/kick_fb.png");

    }

    public bool IsFBLogin()
    {
        if (!FB.IsLoggedIn)
        {
            CallFBLogin();

            return false;
        }

        return true;
    }

    public IEnumerator TakeScreenshot()
    {
        // Waiting until the end of the frame lets rendering finish before ReadPixels copies the
        // screen.
        yield return new WaitForEndOfFrame();

        var width = Screen.width;
        var height = Screen.height;

        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Read screen contents into the texture
        tex.ReadPixels(new Rect(0f, 0f, width, height), 0, 0);
        tex.Apply();

        byte[] screenshot = tex.EncodeToPNG();
        Destroy(tex);

        var wwwForm = new WWWForm();
        wwwForm.AddBinaryData("image", screenshot, "InteractiveConsole.png");
        wwwForm.AddField("message", "herp derp.  I did a thing!  Did I do this right?");

        FB.API("me/photos", Facebook.HttpMethod.POST, Callback, wwwForm);
    }


    private void Callback(FBResult result)
    {
        consoleLog = result.Text;

        Debug.Log(consoleLog);
    }

}
