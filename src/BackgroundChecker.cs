/*
 * Plays the next background animation, cycling through the array, whenever this trigger meets a
 * collider tagged "BgEnd".
 */
using UnityEngine;

public class BackgroundChecker : MonoBehaviour {

    public Animation[] bgAnimations;
    private int animLength;
    /// <summary>
    /// The first animation played is index 2; with four entries the order is 2, 3, 0, 1, 2.
    /// </summary>
    private int curAnim = 2;

    void Start() {
        animLength = bgAnimations.Length;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("BgEnd"))
        {
            bgAnimations[curAnim].Play();
            curAnim++;
            if(curAnim == animLength)
            {
                curAnim = 0;
            }
        }
    }
}
