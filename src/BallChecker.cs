/*
 * Timing zones along the ball's path, each set to one KickTiming in the inspector, that update the
 * shared TouchManager when the ball enters them. Miss, GoodEarly, GoodLate, Perfect and Judge each
 * leave exactly one of the four timing flags set, so the flags describe the most recently entered
 * zone. Judge also clears the kick-success flag and reopens touching, and a Stumble zone trips the
 * player only while that flag is still false.
 */
using UnityEngine;

public class BallChecker : MonoBehaviour {

    public enum KickTiming
    {
        Miss,
        Stumble,
        GoodEarly,
        GoodLate,
        Perfect,
        Judge
    }

    public KickTiming kickTiming;

    public TouchManager tManager;

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Ball"))
        {
            switch (kickTiming)
            {
                case KickTiming.Miss:
                    tManager.isMiss = true;
                    tManager.isGoodEarly = false;
                    tManager.isGoodLate = false;
                    tManager.isPerfect = false;
                    break;
                case KickTiming.GoodEarly:
                    tManager.isGoodEarly = true;
                    tManager.isMiss = false;
                    tManager.isPerfect = false;
                    tManager.isGoodLate = false;
                    break;
                case KickTiming.GoodLate:
                    tManager.isGoodLate = true;
                    tManager.isMiss = false;
                    tManager.isPerfect = false;
                    tManager.isGoodEarly = false;
                    break;
                case KickTiming.Perfect:
                    tManager.isPerfect = true;
                    tManager.isGoodLate = false;
                    tManager.isMiss = false;
                    tManager.isGoodEarly = false;

                    // In auto mode the kick fires by itself the moment the ball reaches the
                    // perfect zone.
                    if (tManager.isAutoMode)
                    {
                        tManager.BallTouch();
                    }
                    break;
                case KickTiming.Judge:
                    tManager.isSucessKick = false;
                    tManager.isCanTouch = true;
                    tManager.isMiss = true;
                    tManager.isPerfect = false;
                    tManager.isGoodLate = false;
                    tManager.isGoodEarly = false;
                    break;
                case KickTiming.Stumble:
                    // Trips the player only when no successful kick has been recorded since
                    // isSucessKick was last cleared.
                    if (!tManager.isSucessKick)
                    {
                        tManager.isCanTouch = false;
                        tManager.SetStumble();
                    }
                    break;
            }
        }
        else if (col.CompareTag("Enemy") && kickTiming == KickTiming.GoodLate)
        {
            tManager.isCanTouch = false;
            tManager.SetStumble();
        }
    }
}
