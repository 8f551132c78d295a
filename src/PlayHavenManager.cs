/*
 * Starts the PlayHaven SDK in Start with the app's token and secret and reports an app open;
 * ShowMoreGames requests content for the "more_games" placement.
 */
using UnityEngine;

public class PlayHavenManager : MonoBehaviour
{
    public static PlayHavenManager instance;

    const string token = "YOUR_PLAYHAVEN_TOKEN";
    const string secret = "YOUR_PLAYHAVEN_SECRET";

    // Use this for initialization
    void Start()
    {
        instance = this;
        Playhaven.init(token, secret, null);
        Playhaven.requestAppOpen();
    }

    public void ShowMoreGames()
    {
        Playhaven.sendContentRequest("more_games", true, true, null);
    }
}
