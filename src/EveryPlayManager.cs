using UnityEngine;
using System.Collections;

/// <summary>
/// Wraps Everyplay recording, sharing and the FaceCam permission flow behind a scene singleton.
/// </summary>
public class EveryPlayManager : MonoBehaviour {
    public static EveryPlayManager instance;
    public GameObject everyPlayObj;

    private bool faceCamPermissionGranted;
    private bool startFaceCamWhenPermissionGranted;

    private void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, so a scene load leaves one handler on the
        // static event.
        Everyplay.FaceCamRecordingPermission += FaceCamRecordingPermission;
        instance = this;
    }

    private void OnDestroy()
    {
        Everyplay.FaceCamRecordingPermission -= FaceCamRecordingPermission;
        Everyplay.UploadDidComplete -= HandleUploadDidComplete;
    }
	
    public bool isRecEveryPlay()
    {
        return Everyplay.IsRecording();
    }

	public void StartEveryPlay () {
        Everyplay.StartRecording();
	}

    public void StopEveryPlay()
    {
        Everyplay.StopRecording();
    }

    public void OpenEveryPlay()
    {
        Everyplay.Show();
    }

    public void FaceCamStart()
    {
        StartCoroutine(FaceCamToggle());
    }

    public void UploadEveryplay()
    {
        // Recording is stopped first so the sharing modal gets a finished clip.
        if (Everyplay.IsRecording())
        {
            Everyplay.StopRecording();
        }
       
        Everyplay.SetMetadata("hitNum", GameManager.instance.score);
        Everyplay.SetMetadata("combo", TouchManager.instance.maxPerfectCount);
       
        Everyplay.ShowSharingModal();

        // Removed before it is added, so repeated shares run the handler once.
        Everyplay.UploadDidComplete -= HandleUploadDidComplete;
        Everyplay.UploadDidComplete += HandleUploadDidComplete;
    }

    private void HandleUploadDidComplete(int videoId)
    {
        Debug.Log("Upload Complete");
        everyPlayObj.SetActive(false);
    }

    /// <summary>
    /// If FaceCam was asked for before permission existed, the session starts here once permission
    /// arrives; the retry flag is cleared only if the session is actually running.
    /// </summary>
    private void FaceCamRecordingPermission(bool granted)
    {
        faceCamPermissionGranted = granted;
        // Start FaceCam session automatically when it is granted,
        // if the script has made previous attempts to start one.
        if (startFaceCamWhenPermissionGranted)
        {
            Everyplay.FaceCamStartSession();
            if (Everyplay.FaceCamIsSessionRunning())
            {
                startFaceCamWhenPermissionGranted = false;
            }
        }
    }

    private IEnumerator FaceCamToggle()
    {
        // Make sure FaceCam button click callbacks are called
        // after Everyplay native events.
        yield return new WaitForEndOfFrame();

        if (faceCamPermissionGranted)
        {
            if (!Everyplay.FaceCamIsSessionRunning())
            {
                Everyplay.FaceCamStartSession();
            }
            else if (Everyplay.FaceCamIsSessionRunning())
            {
                Everyplay.FaceCamStopSession();
            }
        }
        else
        {
            // Get needed permissions before starting a session
            Everyplay.FaceCamRequestRecordingPermission();
            // Try starting a session after permission is granted
            startFaceCamWhenPermissionGranted = true;
        }
    }
}
