// Stand-in for the Everyplay SDK (gameplay recording and video sharing): it keeps the recording
// and FaceCam flags and the metadata, and answers the permission request and the upload on the
// next frame, through its events.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Everyplay
{
    static bool recording;
    static bool faceCamRunning;
    static int uploads;
    public static readonly Dictionary<string, object> metadata = new Dictionary<string, object>();

    public static event Action<bool> FaceCamRecordingPermission;
    public static event Action<int> UploadDidComplete;

    public static void StartRecording() { recording = true; Debug.Log("[Everyplay] recording"); }
    public static void StopRecording() { recording = false; Debug.Log("[Everyplay] recording stopped"); }
    public static bool IsRecording() { return recording; }
    public static void Show() { Debug.Log("[Everyplay] opened"); }

    public static void SetMetadata(string key, object value) { metadata[key] = value; }

    public static void ShowSharingModal()
    {
        int videoId = ++uploads;
        Debug.Log("[Everyplay] sharing video " + videoId + " with " + string.Join(", ", metadata));
        EngineHost.Later(() => { if (UploadDidComplete != null) UploadDidComplete(videoId); });
    }

    public static void FaceCamStartSession() { faceCamRunning = true; Debug.Log("[Everyplay] FaceCam on"); }
    public static void FaceCamStopSession() { faceCamRunning = false; Debug.Log("[Everyplay] FaceCam off"); }
    public static bool FaceCamIsSessionRunning() { return faceCamRunning; }

    public static void FaceCamRequestRecordingPermission()
    {
        Debug.Log("[Everyplay] FaceCam permission asked");
        EngineHost.Later(() => { if (FaceCamRecordingPermission != null) FaceCamRecordingPermission(true); });
    }
}
