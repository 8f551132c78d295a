/*
 * Signs the player in to Google Play Games through Unity's Social API and reports achievements and
 * leaderboard scores. Gameplay code calls CheckAchieve with an event; it updates counters and
 * one-time flags on GameManager and, at fixed milestones, calls GetAchieve, which reports the
 * mapped achievement as fully complete. Reports that fail are queued in failedAchieves and resent
 * at the start of the next CheckAchieve. ReportScore sends a truncated score to one of two
 * leaderboards, and the UI methods refresh the sign-in state first and sign in instead of showing
 * when it is missing.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Runtime.InteropServices;
using System.Collections.Generic;

public class PlayGameCenter : MonoBehaviour
{
    public enum AchieveType
    {
        Kick_1Dead,
        Kick_10Dead,
        Kick_100Dead,
        Kick_1000Dead,
        Kick_10000Dead,
        Kick_Front,
        Kick_Back,
        Kick_10Dribble,
        Kick_100Dribble,
        Kick_1000Dribble,
        Kick_10000Dribble,
        Kick_10Shoot,
        Kick_100Shoot,
        Kick_1000Shoot,
        Kick_10000Shoot,
        Kick_Boss1,
        Kick_Boss2,
        Kick_Boss3,
        Kick_Boss4,
    }

    public enum CheckAchiveType
    {
        DEAD,
        DEAD_FRONT,
        DEAD_BACK,
        DRIBBLE,
        SHOOT,
        KILL_BOSS_1,
        KILL_BOSS_2,
        KILL_BOSS_3,
        KILL_BOSS_4,
    }

    public enum ReportType
    {
        SCORE,
        PERFECT
    }

    public static PlayGameCenter instance;

    static string gamecenterLeaderboardScoreID = "Kick_longer";
    static string gamecenterLeaderboardPerfectID = "Kick_perfect";

    static string[] gamecenterAchievementIDs = {
                        "Kick_1Dead",
                        "Kick_10Dead",
                        "Kick_100Dead",
                        "Kick_1000Dead",
                        "Kick_10000Dead",
                        "Kick_Front",
                        "Kick_Back",
                        "Kick_10Dribble",
                        "Kick_100Dribble",
                        "Kick_1000Dribble",
                        "Kick_10000Dribble",
                        "Kick_10Shoot",
                        "Kick_100Shoot",
                        "Kick_1000Shoot",
                        "Kick_10000Shoot",
                        "Kick_Boss1",
                        "Kick_Boss2",
                        "Kick_Boss3",
                        "Kick_Boos4",
    };

    /// <summary>
    /// Set true by the sign-in callback and refreshed from Social.localUser.authenticated by the UI
    /// methods; Start skips sign-in when it is already true.
    /// </summary>
    public bool isLogIn;

    // Achievements whose report failed; CheckAchieve sends them again.
    List<AchieveType> failedAchieves = new List<AchieveType>();

    [DllImport("__Internal")]
    private static extern void _ReportAchievement(string achievementID, float progress);

    // Use this for initialization
    void Start()
    {
        // Static handle set in Start, so scripts whose Start runs earlier find it null.
        instance = this;

        if (!isLogIn)
        {
            SignIn();
        }
    }

    //Log in with GooglePlayGames
    public void SignIn()
    {
        // Activate makes Play Games the platform behind Social, so it has to run before
        // Authenticate and before any Social call in this class.
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        Debug.Log("Google Play Games activate before");

        GooglePlayGames.PlayGamesPlatform.Activate();

        Debug.Log("Google Play Games activate after");



        // Authentication finishes later in the callback; the log after this call can print before
        // success or failure is known, and a failure leaves isLogIn unchanged.
        Social.localUser.Authenticate((bool success) =>
        {

            if (success)
            {
                Debug.Log("Google Play Games Log in success");
                isLogIn = true;
            }
            else
            {
                Debug.Log("Google Play Games Log in fail");
            }
        });

        Debug.Log("Google Play Games activate end");
    }

    //Show Achievement
    public void ShowAchievementUI()
    {
        // isLogIn is set to false only here and in ShowLeaderboardUI. When not signed in, the call
        // starts sign-in and shows nothing, so the UI needs another call after sign-in succeeds.
        isLogIn = Social.localUser.authenticated;

        if (!isLogIn)
        {
            SignIn();
        }
        else
        {
            // Show Achievements UI
            Social.ShowAchievementsUI();
        }
    }

    //Show Leaderboard
    public void ShowLeaderboardUI()
    {
        // Same pattern: reads authentication, else signs in without showing the leaderboard.
        isLogIn = Social.localUser.authenticated;

        if (!isLogIn)
        {
            SignIn();
        }
        else
        {
            // Show Leaderboard UI
            Social.ShowLeaderboardUI();
        }
    }

    //check condition for achievement
    public void CheckAchieve(CheckAchiveType cAchieveType)
    {
        // Counters and one-time flags are kept on GameManager; each case changes them before
        // reporting, so a report that fails is kept and sent again on the next check.
        List<AchieveType> retryAchieves = failedAchieves;
        // The queue is swapped for a new list before the retries, so failures re-added by
        // GetAchieve's callback go to the new list instead of the one being iterated.
        failedAchieves = new List<AchieveType>();
        foreach (AchieveType aType in retryAchieves)
        {
            // Each queued type is reported again with no limit on attempts; one that keeps failing
            // is queued again each time.
            GetAchieve(aType);
        }

        switch (cAchieveType)
        {
            case CheckAchiveType.DEAD:
                // The counter is incremented first and then matched exactly, so each milestone is
                // reported when it is reached: going from 9 to 10 reports Kick_10Dead, while 11
                // and later report nothing until 100.
                GameManager.instance.dead += 1;

                switch (GameManager.instance.dead)
                {
                    case 1:
                        GetAchieve(AchieveType.Kick_1Dead);
                        break;
                    case 10:
                        GetAchieve(AchieveType.Kick_10Dead);
                        break;
                    case 100:
                        GetAchieve(AchieveType.Kick_100Dead);
                        break;
                    case 1000:
                        GetAchieve(AchieveType.Kick_1000Dead);
                        break;
                    case 10000:
                        GetAchieve(AchieveType.Kick_10000Dead);
                        break;
                }
                break;

            case CheckAchiveType.DEAD_FRONT:
                // The flag lets the unlock be asked for at most once per value GameManager keeps
                // for it.
                if (!GameManager.instance.deadFront)
                {
                    GameManager.instance.deadFront = true;
                    GetAchieve(AchieveType.Kick_Front);
                }

                break;

            case CheckAchiveType.DEAD_BACK:
                if (!GameManager.instance.deadBack)
                {
                    GameManager.instance.deadBack = true;
                    GetAchieve(AchieveType.Kick_Back);
                }

                break;

            case CheckAchiveType.DRIBBLE:
                GameManager.instance.dribble += 1;

                // Dribble milestones start at 10, not 1; shoot below uses the same 10, 100, 1000
                // and 10000 steps.
                switch (GameManager.instance.dribble)
                {
                    case 10:
                        GetAchieve(AchieveType.Kick_10Dribble);
                        break;
                    case 100:
                        GetAchieve(AchieveType.Kick_100Dribble);
                        break;
                    case 1000:
                        GetAchieve(AchieveType.Kick_1000Dribble);
                        break;
                    case 10000:
                        GetAchieve(AchieveType.Kick_10000Dribble);
                        break;
                }
                break;

            case CheckAchiveType.SHOOT:
                GameManager.instance.shoot += 1;

                switch (GameManager.instance.shoot)
                {
                    case 10:
                        GetAchieve(AchieveType.Kick_10Shoot);
                        break;
                    case 100:
                        GetAchieve(AchieveType.Kick_100Shoot);
                        break;
                    case 1000:
                        GetAchieve(AchieveType.Kick_1000Shoot);
                        break;
                    case 10000:
                        GetAchieve(AchieveType.Kick_10000Shoot);
                        break;
                }
                break;

            // The boss cases follow the same one-time flag pattern as DEAD_FRONT.
            case CheckAchiveType.KILL_BOSS_1:
                if (!GameManager.instance.killBoss1)
                {
                    GameManager.instance.killBoss1 = true;
                    GetAchieve(AchieveType.Kick_Boss1);
                }

                break;

            case CheckAchiveType.KILL_BOSS_2:
                if (!GameManager.instance.killBoss2)
                {
                    GameManager.instance.killBoss2 = true;
                    GetAchieve(AchieveType.Kick_Boss2);
                }

                break;

            case CheckAchiveType.KILL_BOSS_3:
                if (!GameManager.instance.killBoss3)
                {
                    GameManager.instance.killBoss3 = true;
                    GetAchieve(AchieveType.Kick_Boss3);
                }

                break;

            case CheckAchiveType.KILL_BOSS_4:
                if (!GameManager.instance.killBoss4)
                {
                    GameManager.instance.killBoss4 = true;
                    GetAchieve(AchieveType.Kick_Boss4);
                }

                break;
        }
    }

    //get achievement
    public void GetAchieve(AchieveType aType)
    {
        // Maps each AchieveType to its achievement ID.
        string achievementId = string.Empty;

        switch (aType)
        {
            case AchieveType.Kick_1Dead:
                achievementId = "YOUR_ACHIEVEMENT_ID_KICK_1DEAD";
                break;
            case AchieveType.Kick_10Dead:
                achievementId = "YOUR_ACHIEVEMENT_ID_KICK_10DEAD";
                break;
            case AchieveType.Kick_100Dead:
                achievementId = "YOUR_ACHIEVEMENT_ID_KICK_100DEAD";
                break;
            case AchieveType.Kick_1000Dead:
                achievementId = "YOUR_ACHIEVEMENT_ID_KICK_1000DEAD";
                break;
            case AchieveType.Kick_10000Dead:
                achievementId = "YOUR_ACHIEVEMENT_ID_KICK_10000DEAD";
                break;
            case AchieveType.Kick_Front:
                achievementId = "YOUR_ACHIEVEMENT_ID_KICK_FRONT";
                break;
            case AchieveType.Kick_Back:
                achievementId = "YOUR_ACHIEVEMENT_ID_KICK_BACK";
                break;
            case AchieveType.Kick_10Dribble:
                achievementId = "YOUR_ACHIEVEMENT_ID_KICK_10DRIBBLE";
                break;
            case AchieveType.Kick_100Dribble:
                achievementId = "YOUR_ACHIEVEMENT_ID_KICK_100DRIBBLE";
                break;
            case AchieveType.Kick_1000Dribble:
                achievementId = "YOUR_ACHIEVEMENT_ID_KICK_1000DRIBBLE";
                break;
            case AchieveType.Kick_10000Dribble:
                achievementId = "YOUR_ACHIEVEMENT_ID_KICK_10000DRIBBLE";
                break;
            case AchieveType.Kick_10Shoot:
                achievementId = "YOUR_ACHIEVEMENT_ID_KICK_10SHOOT";
                break;
            case AchieveType.Kick_100Shoot:
                achievementId = "YOUR_ACHIEVEMENT_ID_KICK_100SHOOT";
                break;
            case AchieveType.Kick_1000Shoot:
                achievementId = "YOUR_ACHIEVEMENT_ID_KICK_1000SHOOT";
                break;
            case AchieveType.Kick_10000Shoot:
                achievementId = "YOUR_ACHIEVEMENT_ID_KICK_10000SHOOT";
                break;
            case AchieveType.Kick_Boss1:
                achievementId = "YOUR_ACHIEVEMENT_ID_KICK_BOSS1";
                break;
            case AchieveType.Kick_Boss2:
                achievementId = "YOUR_ACHIEVEMENT_ID_KICK_BOSS2";
                break;
            case AchieveType.Kick_Boss3:
                achievementId = "YOUR_ACHIEVEMENT_ID_KICK_BOSS3";
                break;
            case AchieveType.Kick_Boss4:
                achievementId = "YOUR_ACHIEVEMENT_ID_KICK_BOSS4";
                break;
        }

        // Progress 100 marks the achievement fully unlocked. The callback captures aType and adds
        // it to whichever list failedAchieves refers to when the callback runs, so it is resent on
        // the next CheckAchieve.
        Social.ReportProgress(achievementId, 100f, (bool success) =>
        {
            if (success)
            {
                Debug.Log("success ahievementId - " + achievementId);
            }
            else
            {
                Debug.Log("fail ahievementId");
                failedAchieves.Add(aType);
            }
        });
    }

    //report score or perfect
    public void ReportScore(ReportType rType, float score)
    {
        // The cast truncates toward zero: 123.9 becomes 123, and -2.7 becomes -2.
        long _score = (long)score;

        // Each score type maps to its own leaderboard.
        string leaderboardId = string.Empty;

        switch (rType)
        {
            case ReportType.SCORE:
                leaderboardId = "YOUR_LEADERBOARD_ID_SCORE";
                break;
            case ReportType.PERFECT:
                leaderboardId = "YOUR_LEADERBOARD_ID_PERFECT";
                break;
        }

        // Unlike achievements, a failed score report is only logged and not queued for retry.
        Social.ReportScore(_score, leaderboardId, (bool success) =>
        {
            if (success)
                Debug.Log("Google Play games ReportScore Success");
            else
                Debug.Log("Google Play games ReportScore Failed");
        });
    }
}
