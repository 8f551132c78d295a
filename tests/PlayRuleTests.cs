/*
 * Pins down the rules that gameplay relies on by driving a fresh scene with text commands and then
 * reading component fields, private ones through reflection. Each test runs inside Fresh, so state
 * from one test cannot leak into another. Within a test, every assert depends on the commands
 * before it having run in order, because kicks, streaks, meters and counters build on one another.
 * Velocities and colours are compared as strings, so they match at the precision Unity prints
 * them.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>The rules that play rests on.</summary>
public class PlayRuleTests : GameTest
{
    /// <summary>
    /// After a scored kick, a Stumble contact alone does not end the game. Only once the Judge line
    /// has reset the kick state does the next Stumble end it.
    /// </summary>
    [Fact]
    public void TimingZonesKeepOneFlagAndTheJudgeLineResetsTheKick() => Fresh(() =>
    {
        StartPlaying();
        TouchManager touch = Scene<TouchManager>();
        foreach (string zone in new[] { "Miss", "GoodEarly", "GoodLate", "Perfect" })
        {
            Run("enter " + zone + " Ball");
            // Entering each zone must set exactly that zone's flag and clear the other three, so
            // the touch state never holds two zones at once.
            Assert.Equal(new[] { zone == "Miss", zone == "GoodEarly", zone == "GoodLate", zone == "Perfect" },
                new[] { touch.isMiss, touch.isGoodEarly, touch.isGoodLate, touch.isPerfect });
        }

        // A perfect kick scores 1 and marks the kick as a success, so the Stumble contact that
        // follows is ignored and play goes on.
        Run(PerfectKick + "\ntap\nenter Stumble Ball");
        Assert.Equal("1", Label("ScoreText"));
        Assert.False(touch.IsGameEnd);

        // Crossing the Judge line reopens touch, falls back to the Miss flag and clears the
        // success and perfect flags, which is why the next Stumble now ends the game.
        Run("enter Judge Ball");
        Assert.True(touch.isCanTouch && touch.isMiss && !touch.isSucessKick && !touch.isPerfect);
        Run("enter Stumble Ball");
        Assert.True(touch.IsGameEnd);
        Assert.Equal("Stumble", Triggers("Player").Last());
    });

    [Fact]
    public void TheComboShowsDigitsFromTwoToNinetyNine() => Fresh(() =>
    {
        Launch();
        ComboManager combo = Scene<ComboManager>();
        // A single digit shows only the x and the ones digit. Two digits fill both slots, tens
        // first, so 37 shows 3 then 7.
        combo.SetCombo(7);
        Assert.Equal(new[] { "x", "7", null }, new[] { combo.x, combo.num1, combo.num2 }.Select(r => r.sprite?.name));
        combo.SetCombo(37);
        Assert.Equal(new[] { "x", "3", "7" }, new[] { combo.x, combo.num1, combo.num2 }.Select(r => r.sprite?.name));
        // 120 is past the two-digit range, so the sprites stay as they were for 37.
        combo.SetCombo(120);
        Assert.Equal(new[] { "x", "3", "7" }, new[] { combo.x, combo.num1, combo.num2 }.Select(r => r.sprite?.name));
        // A combo of 1 clears all three sprites, so a streak is only shown from 2 upward.
        combo.SetCombo(1);
        Assert.All(new[] { combo.x, combo.num1, combo.num2 }, r => Assert.Null(r.sprite));
    });

    [Fact]
    public void TheStreakPowersAShotFromFiveTenFifteenAndTwentyPerfects() => Fresh(() =>
    {
        StartPlaying();
        TouchManager touch = Scene<TouchManager>();
        Run("enter EnemyChecker Bottom0");

        // Each streak count is set one short of its threshold so that the next perfect kick
        // reaches it: 4 plus one kick is 5, which brings the slash shot.
        touch.perfectCount = 4;
        Run(PerfectKick);
        Assert.True(touch.slashBallObj.activeSelf);
        touch.perfectCount = 9;
        Run(PerfectKick);
        Assert.True(touch.fireBallObj.activeSelf && touch.birdBallObj.activeSelf && !touch.slashBallObj.activeSelf);
        // At 10 the fire and bird objects replace the slash shot, and the ball sprite's green
        // channel drops to 0.4 to tint it.
        Assert.Equal(0.4f, Scene<BallManager>().spriteRenderer.color.g);
        // 15 brings wind and hurricane, and 20 brings thunder. Each tier turns off the previous
        // tier's object.
        touch.perfectCount = 14;
        Run(PerfectKick);
        Assert.True(touch.windBallObj.activeSelf && touch.hurricaneObj.activeSelf && !touch.fireBallObj.activeSelf);
        touch.perfectCount = 19;
        Run(PerfectKick);
        Assert.True(touch.thunderBallObj.activeSelf && !touch.windBallObj.activeSelf);

        // A good kick rather than a perfect one breaks the streak: every shot object goes off and
        // the ball tint returns to white.
        Run("enter Judge Ball\nenter GoodLate Ball\ntap");
        Assert.False(touch.thunderBallObj.activeSelf || touch.windBallObj.activeSelf || touch.fireBallObj.activeSelf);
        Assert.Equal(Color.white.ToString(), Scene<BallManager>().spriteRenderer.color.ToString());
    });

    [Fact]
    public void AShotTakesItsSpeedFromTheJudgeAndItsAngleFromTheBallsHeight() => Fresh(() =>
    {
        StartPlaying();
        Rigidbody2D ball = Find("Ball").GetComponent<Rigidbody2D>();
        Run("enter EnemyChecker Bottom0\nmove Ball -5 -2\nenter Judge Ball\nenter GoodEarly Ball\ntap");
        // With a target marked, a good kick sends the ball at 30 along x. From height -2 the y
        // speed is -5, and the player volleys.
        Assert.Equal(new Vector2(30f, -5f).ToString(), ball.velocity.ToString());
        Assert.Equal("Volley", Triggers("Player").Last());
        Run("move Ball -5 0\n" + PerfectKick);
        // A perfect kick raises the x speed to 45. From height 0 the ball is driven down at -15
        // and the move becomes an overhead, so the angle follows the ball's height, not the judge.
        Assert.Equal(new Vector2(45f, -15f).ToString(), ball.velocity.ToString());
        Assert.Equal("Overhead", Triggers("Player").Last());
    });

    [Fact]
    public void TheReturnArcReachesTheKickPointAtTheDrawnHeight() => Fresh(() =>
    {
        StartPlaying();
        BallManager ball = Scene<BallManager>();
        Vector2 gravity = new Vector2(0, -10);
        // Worked case: from the origin to (2,0) under gravity -10 in 1 second, the x speed is 2/1
        // = 2 and the y speed is (0 + 0.5*10*1*1)/1 = 5.
        Assert.Equal(new Vector2(2f, 5f).ToString(), ball.CalculateInverseTrajectoryVelocity(Vector3.zero, new Vector3(2, 0, 0), gravity, 1f).ToString());
        // A zero flight time cannot be divided by, so the method returns the fixed (100, 0.1)
        // instead.
        Assert.Equal(new Vector2(100f, 0.1f).ToString(), ball.CalculateInverseTrajectoryVelocity(Vector3.zero, new Vector3(2, 0, 0), gravity, 0f).ToString());

        // After a shot hits Bottom0 with the ball at (3,-1), the new velocity must carry the ball
        // back to the kick point within area3Speed seconds.
        Run("enter EnemyChecker Bottom0\n" + PerfectKick + "\nmove Ball 3 -1\nenter Ball Bottom0");
        Vector2 v = ball.bRigidbody.velocity;
        float t = ball.area3Speed;
        // The x position after t seconds, 3 + vx*t, must come to -4.74.
        Assert.Equal(-4.74f, 3f + v.x * t, 3);
        // The y position uses gravity 10: start at -1, add vy*t, subtract 5t². It must land
        // between -2 and -0.5.
        float landing = -1f + v.y * t - 5f * t * t;
        Assert.InRange(landing, -2.001f, -0.499f);
    });

    [Fact]
    public void PatternTiersFollowThePer1AndPer2Rolls() => Fresh(() =>
    {
        Launch();
        Run("wait 0.1");
        EnemyManager enemies = Scene<EnemyManager>();
        // Tier sets the pattern and per fields by reflection, calls the private
        // InitializePatternLevel and reads back curPatternLevel, so every case starts from exactly
        // the given inputs.
        int Tier(int pattern2, int pattern3, int per1, int per2)
        {
            SetField(enemies, "pattern1", 0);
            SetField(enemies, "pattern2", pattern2);
            SetField(enemies, "pattern3", pattern3);
            SetField(enemies, "pattern1Per", per1);
            SetField(enemies, "pattern2Per", per2);
            Invoke(enemies, "InitializePatternLevel");
            return (int)Field(enemies, "curPatternLevel");
        }
        // A per1 of 100 always takes tier 0 and a per2 of 100 takes tier 1. With both at 0, the
        // roll falls through to tier 2.
        Assert.Equal(0, Tier(1, 2, 100, 0));
        Assert.Equal(1, Tier(1, 2, 0, 100));
        Assert.Equal(2, Tier(1, 2, 0, 0));
        // A pattern3 of -1 removes tier 2, so the fall-through stops at tier 1. With both patterns
        // at -1, only tier 0 is left.
        Assert.Equal(1, Tier(1, -1, 0, 0));
        Assert.Equal(0, Tier(1, -1, 100, 0));
        Assert.Equal(0, Tier(-1, -1, 0, 0));
    });

    [Fact]
    public void TheBossMeterCountsTheStagesSecondsAndStartsAgain() => Fresh(() =>
    {
        StartPlaying();
        EnemyManager enemies = Scene<EnemyManager>();
        Run("wait 30");
        // The meter counts whole seconds of play. The range allows for the frame that lands right
        // on the 30-second mark.
        Assert.InRange((int)Field(enemies, "curMeter"), 29, 30);
        Assert.False(Scene<BGMManager>().bossAudioSource.isPlaying);
        // By 33 seconds the meter has filled, gone back to 0 and started the boss track.
        Run("wait 3");
        Assert.Equal(0, (int)Field(enemies, "curMeter"));
        Assert.True(Scene<BGMManager>().bossAudioSource.isPlaying);
    });

    [Fact]
    public void AchievementsUnlockAtTheirThresholdsAndOnlyOnce() => Fresh(() =>
    {
        Launch();
        Run("wait 0.1");
        GameManager game = Scene<GameManager>();
        // A dead count of 9 already unlocks the 10-death achievement. A second check adds nothing,
        // so each unlock is reported once.
        game.dead = 9;
        PlayGameCenter.instance.CheckAchieve(PlayGameCenter.CheckAchiveType.DEAD);
        Assert.True(Social.achievements.ContainsKey("YOUR_ACHIEVEMENT_ID_KICK_10DEAD"));
        PlayGameCenter.instance.CheckAchieve(PlayGameCenter.CheckAchiveType.DEAD);
        Assert.Single(Social.achievements);

        game.dribble = 99;
        PlayGameCenter.instance.CheckAchieve(PlayGameCenter.CheckAchiveType.DRIBBLE);
        game.shoot = 999;
        PlayGameCenter.instance.CheckAchieve(PlayGameCenter.CheckAchiveType.SHOOT);
        // Checking the front-death achievement twice must still log its 100 progress report only
        // once.
        PlayGameCenter.instance.CheckAchieve(PlayGameCenter.CheckAchiveType.DEAD_FRONT);
        PlayGameCenter.instance.CheckAchieve(PlayGameCenter.CheckAchiveType.DEAD_FRONT);
        Assert.Contains("YOUR_ACHIEVEMENT_ID_KICK_100DRIBBLE", Social.achievements.Keys);
        Assert.Contains("YOUR_ACHIEVEMENT_ID_KICK_1000SHOOT", Social.achievements.Keys);
        Assert.Single(EngineHost.log, l => l == "[Social] achievement YOUR_ACHIEVEMENT_ID_KICK_FRONT 100");

        ((LocalUser)Social.localUser).authenticated = false;
        // With the local user signed out, a check records nothing. After ShowAchievementUI, the
        // same check goes through.
        game.dead = 99;
        PlayGameCenter.instance.CheckAchieve(PlayGameCenter.CheckAchiveType.DEAD);
        Assert.DoesNotContain("YOUR_ACHIEVEMENT_ID_KICK_100DEAD", Social.achievements.Keys);
        Run("call PlayGameCenter.ShowAchievementUI");
        PlayGameCenter.instance.CheckAchieve(PlayGameCenter.CheckAchiveType.DEAD);
        Assert.Contains("YOUR_ACHIEVEMENT_ID_KICK_100DEAD", Social.achievements.Keys);
    });

    [Fact]
    public void TheSaveTableKeepsEachValueInItsRow() => Fresh(() =>
    {
        Launch();
        Run("wait 0.1");
        Scene<GameManager>().killBoss3 = true;
        UIManager.isSoundOnOff = false;
        RatingManager.instance.NoMoreRating();

        string save = File.ReadAllText(TablePath("SaveData"));
        // Each save row is index, key and value, separated by tabs. Changing one setting rewrites
        // only its own row, so killBoss4 stays False beside killBoss3.
        foreach (string row in new[] { "0\tscore\t0", "1\tsound\tOff", "9\tkillBoss3\tTrue", "10\tkillBoss4\tFalse", "13\trating\tFalse" })
            Assert.Contains(row, save);
        // Saving writes only the local table and posts no leaderboard score.
        Assert.Empty(Social.scores);
    });

    [Fact]
    public void TheRatingAndAdCountersCarryOnAcrossRestarts() => Fresh(() =>
    {
        StartPlaying();
        Run("enter Judge Ball\ntap\nwait 3");
        // The first game over has already happened above, and the loop carries the count from 2 to
        // 12. The popup must stay hidden until after the twelfth.
        for (int gameOver = 2; gameOver <= 12; gameOver++)
        {
            Assert.False(Find("RatingPopup").activeSelf);
            Run("call GameManager.ReStart\nwait 1.2\ncall TouchManager.StartGame\nenter Judge Ball\ntap\nwait 3");
            // The skippable video plays at the fifth game over, and nothing else has shown by
            // then.
            if (gameOver == 5) Assert.Equal(new[] { "skipOnVideo" }, Advertisement.shown);
        }
        // Both counters survive every ReStart reload: by the twelfth game over the result video
        // has played and the rating popup is up.
        Assert.Equal(new[] { "skipOnVideo", "gameresultvideo" }, Advertisement.shown);
        Assert.True(Find("RatingPopup").activeSelf);
        Assert.Equal("RATE THIS GAME", Label("RatingPopupTitle"));
        // The ad log line is written only once across all twelve game overs.
        Assert.Single(EngineHost.log, l => l.StartsWith("[Chartboost]"));
    });
}
