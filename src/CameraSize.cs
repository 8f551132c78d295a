/*
 * Keeps the camera's visible half-width fixed by setting the orthographic size from the screen's
 * aspect ratio.
 */
using UnityEngine;

public class CameraSize : MonoBehaviour {

    void Awake()
    {
        float width = 8.88905f;

        Camera.main.orthographicSize = width / Screen.width * Screen.height;
    }

}
