/*
 * Forwards a single-finger touch that began this frame to TouchManager.BallTouch; multi-finger
 * touches are ignored.
 */
using UnityEngine;

public class KickTouchManager : MonoBehaviour {
	
    public TouchManager tManager;

    private void Update()
    {
        if (Input.touchCount == 1)
        {
            if(Input.GetTouch(0).phase == TouchPhase.Began)
            {
                tManager.BallTouch();
            }
        }
    }
}
