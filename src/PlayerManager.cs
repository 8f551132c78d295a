/*
 * Exposes the player's animator, kick particle systems and kick type to other managers, and
 * switches the animator between scaled and unscaled time.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour {

    public enum KickType
    {
        Good,
        Perfect,
        PerfectMiddle,
        PerfectTop
    }

    public enum UpdateMode
    {
        NORMAL,
        UNSCALED_TIME
    }

    public static PlayerManager instance;

    public Animator pAnimator;
    public ParticleSystem kickParticleGood;
    public ParticleSystem kickParticlePerfect;
    public ParticleSystem kickParticlePerfectMiddle;
    public ParticleSystem kickParticlePerfectTop;
    public ParticleSystem kickParticlePerfectText;

    public Transform transformParticleText;

    public KickType kickType;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// PopupManager sets NORMAL while the exit popup holds timeScale at 0, which freezes the player
    /// animation, and UNSCALED_TIME on close so the animation runs regardless of game speed.
    /// </summary>
    public void SetAnimatorUpdateMode(UpdateMode uMode)
    {
        switch(uMode)
        {
            case UpdateMode.NORMAL:
                pAnimator.updateMode = AnimatorUpdateMode.Normal;
                break;
            case UpdateMode.UNSCALED_TIME:
                pAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
                break;
        }
    }
}
