/*
 * Plays background music through one main AudioSource and crossfades to and from a separate boss
 * source. BGMPlay is the single entry point: it picks a clip by BGMType, records what is logically
 * playing in nowPlayType, and starts a coroutine for the two transitions that fade. CoPlayBoss
 * reads nowPlayType on every step and CoPlayBase reads it when it starts, so a later BGMPlay call
 * that changes it stops a running boss fade. The sound-off flag on UIManager is read on every
 * call.
 */
using UnityEngine;
using System.Collections;

public class BGMManager : MonoBehaviour
{
    public enum BGMType
    {
        BACE,
        BOSS,
        BOSS_TO_BASE,
        GAMEOVER,
        FIRST_INGAME,
    }

    enum NowPlayType
    {
        BACE,
        FIRST_INGAME,
        BOSS,
        GAMEOVER,
    }

    /// <summary>
    /// Static handle for other scripts; each Awake overwrites it, so the last BGMManager to wake is
    /// the one reached.
    /// </summary>
    public static BGMManager instance;
    public AudioSource audioSource;
    public AudioSource bossAudioSource;
    public AudioSource bossClearSource;
    public AudioClip baceClip;
    public AudioClip firstIngameClip;
    public AudioClip bossClip;
    public AudioClip gameoverClip;
    public AudioClip bossClearClip;

    /// <summary>
    /// Logical track state, kept apart from audioSource.clip because the boss track plays on
    /// bossAudioSource; BOSS uses it to skip a restart and the coroutines use it to abort.
    /// </summary>
    NowPlayType nowPlayType;

    void Awake()
    {
        instance = this;
    }

    public void BGMStop()
    {
        audioSource.Stop();
    }

    public void BGMPlay(BGMType type)
    {
        // With sound off only the base and first in-game tracks go on; they are still assigned and
        // started but muted below, while boss, boss-to-base and game-over calls return with
        // nothing changed.
        if (!UIManager.isSoundOnOff && type != BGMType.BACE && type != BGMType.FIRST_INGAME)
        {
            return;
        }

        switch (type)
        {
            case BGMType.BACE:

                // Comparing the clip makes a repeated call for the track already loaded do
                // nothing, so the music is not restarted from zero.
                if (audioSource.clip != baceClip)
                {
                    Debug.Log("play bgm - bace");
                    nowPlayType = NowPlayType.BACE;
                    audioSource.clip = baceClip;
                    audioSource.time = 0;
                    audioSource.Play();

                    if (!UIManager.isSoundOnOff)
                    {
                        audioSource.volume = 0;
                    }
                }
                break;


            case BGMType.FIRST_INGAME:
                if (audioSource.clip != firstIngameClip)
                {
                    Debug.Log("play bgm - ingame");
                    nowPlayType = NowPlayType.FIRST_INGAME;
                    audioSource.clip = firstIngameClip;
                    audioSource.Play();

                    if (!UIManager.isSoundOnOff)
                    {
                        audioSource.volume = 0;
                    }
                }
                break;

            case BGMType.BOSS:
                // The boss track that already plays is not restarted and gets no second fade.
                if (nowPlayType != NowPlayType.BOSS)
                {
                    Debug.Log("play bgm - boss");
                    nowPlayType = NowPlayType.BOSS;
                    bossAudioSource.Stop();
                    bossAudioSource.volume = 0;
                    // The boss track starts 24 seconds in, at volume 0, and CoPlayBoss raises it.
                    bossAudioSource.time = 24;
                    bossAudioSource.Play();
                    StartCoroutine(CoPlayBoss());
                }
                break;

            case BGMType.BOSS_TO_BASE:
                bossAudioSource.Stop();
                // The base clip restarts looping at 0.3 volume; CoPlayBase holds it there while
                // the clear sound plays, then fades it up.
                audioSource.clip = baceClip;
                audioSource.volume = 0.3f;
                audioSource.loop = true;
                audioSource.Play();
                // Must be set before CoPlayBase starts, because the coroutine's first check runs
                // at once and would stop the music if the state were still BOSS.
                nowPlayType = NowPlayType.BACE;
                StartCoroutine(CoPlayBase());
                break;

            case BGMType.GAMEOVER:
                if (audioSource.clip != gameoverClip)
                {
                    // Both boss sources are stopped so only the game-over clip, played once at
                    // full volume, is heard.
                    bossAudioSource.Stop();
                    bossClearSource.Stop();

                    Debug.Log("play bgm - gameover");
                    nowPlayType = NowPlayType.GAMEOVER;
                    audioSource.clip = gameoverClip;
                    audioSource.volume = 1;
                    audioSource.loop = false;
                    audioSource.Play();
                }
                break;
        }
    }

    /// <summary>
    /// Plays the boss-clear sound, waits until it is 4 seconds in (checking every 0.1 s), then adds
    /// 0.1 volume every 0.2 s; from 0.3 that is roughly seven steps, about 1.4 s, to reach 1.
    /// </summary>
    IEnumerator CoPlayBase()
    {
        if (nowPlayType != NowPlayType.BACE)
        {
            audioSource.Stop();
            yield break;
        }

        bossClearSource.Play();

        while (bossClearSource.time < 4)
        {
            yield return new WaitForSeconds(0.1f);
        }

        while (audioSource.volume < 1f)
        {
            audioSource.volume += 0.1f;

            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// One fade step every 0.2 s: main volume down 0.1, boss volume up 0.1, then the coroutine
    /// starts a fresh copy of itself for the next step. From boss volume 0 it takes about ten
    /// steps, roughly 2 s, to reach 1, when the main source is stopped and the chain ends.
    /// </summary>
    IEnumerator CoPlayBoss()
    {
        // A state change from another BGMPlay call between steps stops the boss source here and
        // ends the fade.
        if (nowPlayType != NowPlayType.BOSS)
        {
            bossAudioSource.Stop();
            yield break;
        }

        audioSource.volume -= 0.1f;
        bossAudioSource.volume += 0.1f;

        if (bossAudioSource.volume == 1)
        {
            audioSource.Stop();
            yield break;
        }

        yield return new WaitForSeconds(0.2f);

        StartCoroutine(CoPlayBoss());
    }
}
