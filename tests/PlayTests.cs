/*
 * Plays the game end to end with the commands a player would trigger and checks what the player
 * would see and hear. The tests cover the first start and tutorial, kicks and shots, the boss,
 * game over, restart and a saved sound-off setting. Each test starts Fresh and reaches the scene
 * through Launch or StartPlaying, then reads labels, animator triggers, velocities, particles and
 * audio state. SilhouetteHeight repeats the return-height rule, so the boss and silhouette tests
 * can check the marker against whichever height BallManager drew.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Play, from the example's commands, as a player would try it.</summary>
public class PlayTests : GameTest
{
    [Fact]
    public void StartGameShowsTheTutorialOnceThenStartsTheFirstStage() => Fresh(() =>
    {
        Launch();
        Run("wait 4\ncall TouchManager.StartGame");
        // The first StartGame only opens the tutorial, and it already records the tutorial as seen
        // in row 11 of the save table, so it will not show again.
        Assert.True(Find("TutorialPopup").activeSelf);
        Assert.Equal("Tap when the ball reaches the circle\nto kick it at the baddies!", Label("TutorialPopupTitle"));
        Assert.Equal("OK", Label("TutorialPopupButton1"));
        Assert.Contains("11\ttutorial\tTrue", File.ReadAllText(TablePath("SaveData")));

        // Closing the popup and starting again now begins play. The UI hides, recording starts,
        // the ball is served at (6,5), the background scrolls, the first-stage track plays and
        // enemies move at speed 3.
        Run("call PopupManager.ClosePopup\ncall TouchManager.StartGame");
        Assert.Equal("UIOff", Triggers("UI").Last());
        Assert.False(Find("CostumeButton").activeSelf);
        Assert.True(Everyplay.IsRecording());
        Assert.Equal(new Vector2(6f, 5f).ToString(), Find("Ball").GetComponent<Rigidbody2D>().velocity.ToString());
        Assert.True(Find("Background").GetComponent<Animation>().isPlaying);
        Assert.Equal("first_ingame", Scene<BGMManager>().audioSource.clip.name);
        Assert.Equal(3f, Scene<EnemyManager>().cha1Speed);

        Run("wait 5");
        // After 5 seconds at least one pooled enemy is in use, active and moving left toward the
        // player.
        var running = Scene<EnemyManager>().bottomEnemys.Concat(Scene<EnemyManager>().middleEnemys).Concat(Scene<EnemyManager>().topEnemys)
            .Where(e => e.isUse).ToList();
        Assert.NotEmpty(running);
        Assert.All(running, e => Assert.True(e.gameObject.activeSelf && e.GetComponent<Rigidbody2D>().velocity.x < 0));
    });

    [Fact]
    public void PerfectAndGoodKicksScoreDribbleAndCountTheStreak() => Fresh(() =>
    {
        StartPlaying();
        // Two perfect kicks score 2, lift the best score with it and show x2. Each perfect kick
        // returns the ball at (6,5).
        Run(PerfectKick + "\n" + PerfectKick);
        Assert.Equal("2", Label("ScoreText"));
        Assert.Equal("2", Label("BestScoreText"));
        Assert.Equal("x", Find("ComboX").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("2", Find("ComboNum1").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(new Vector2(6f, 5f).ToString(), Find("Ball").GetComponent<Rigidbody2D>().velocity.ToString());

        // A good kick still scores and counts as a dribble, but it clears the combo and returns
        // the ball faster, at (8,6). Dribble counts every kick, so it is 3 here.
        Run("enter Judge Ball\nenter GoodEarly Ball\ntap");
        Assert.Equal("3", Label("ScoreText"));
        Assert.Null(Find("ComboX").GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(new Vector2(8f, 6f).ToString(), Find("Ball").GetComponent<Rigidbody2D>().velocity.ToString());
        Assert.Equal(3, Scene<GameManager>().dribble);

        // Once the ball is on the ground it rolls back at -3.5 along x, and its collider material
        // has zero friction.
        Run("move Ball 0 -3.8 1 0\nwait 0.6");
        Assert.Equal(-3.5f, Find("Ball").GetComponent<Rigidbody2D>().velocity.x);
        Assert.Equal(0f, Find("Ball").GetComponent<BoxCollider2D>().sharedMaterial.friction);
    });

    [Fact]
    public void AShotHitsTheEnemyForACoinAndTheEnemyReturnsToItsPool() => Fresh(() =>
    {
        StartPlaying();
        // Marking Bottom0 as the target turns the perfect kick into a shot at (45,3), which is
        // added to shoot.
        Run("enter EnemyChecker Bottom0\n" + PerfectKick);
        Assert.Equal(new Vector2(45f, 3f).ToString(), Find("Ball").GetComponent<Rigidbody2D>().velocity.ToString());
        Assert.Equal("Volley", Triggers("Player").Last());
        Assert.Equal(1, Scene<GameManager>().shoot);

        // The hit pays one coin, launches the enemy with Fly, takes it off the enemy count and
        // gives the ball back gravity scale 1.
        Run("enter Ball Bottom0");
        Assert.Equal("1", Label("CoinText"));
        Assert.True(Find("CoinImage0").activeSelf);
        Assert.Equal("Fly", Triggers("Bottom0").Last());
        Assert.Equal(0, Scene<GameManager>().enemyCount);
        Assert.Equal(1f, Find("Ball").GetComponent<Rigidbody2D>().gravityScale);

        // Reaching the fly checker parks the enemy: it becomes inactive and is free for reuse in
        // its pool.
        Run("enter FlyEnemyChecker Bottom0");
        Assert.False(Find("Bottom0").activeSelf);
        Assert.False(Find("Bottom0").GetComponent<EnemyStat>().isUse);

        // An enemy reaching the player triggers the Stumble and freezes time, which ends the game.
        Run("enter GoodLate Bottom1");
        Assert.Equal("Stumble", Triggers("Player").Last());
        Assert.Equal(0f, Time.timeScale);
    });

    [Fact]
    public void TheBossComesTakesItsHitsAndItsDefeatStartsTheNextStage() => Fresh(() =>
    {
        StartPlaying();
        // At 40 seconds the boss has arrived, its track is playing at full volume and its
        // background has faded in.
        Run("wait 40");
        AudioSource bossTrack = Scene<BGMManager>().bossAudioSource;
        Assert.True(bossTrack.isPlaying && bossTrack.volume == 1f);
        Assert.True(Find("Boss1").activeSelf);
        Assert.True(Find("BossBackground").GetComponent<SpriteRenderer>().color.a > 0.8f);

        Run("enter EnemyChecker Boss1");
        // After two shots the boss is still standing with a Hit reaction, 2 coins have been paid
        // and the silhouette sits at the drawn return height.
        Run(PerfectKick + "\nenter Ball Boss1\n" + PerfectKick + "\nenter Ball Boss1");
        Assert.Equal("2", Label("CoinText"));
        Assert.Equal("Hit", Triggers("Boss1").Last());
        Assert.Equal(SilhouetteHeight(), Find("Silhouette").transform.localPosition.y);
        // The third shot defeats the boss. Coins jump from 2 to 8, its achievement is logged once,
        // the stage track returns, time slows to 0.1 and enemies now run at 3.5 instead of 3.
        Run(PerfectKick + "\nenter Ball Boss1");
        Assert.Equal("8", Label("CoinText"));
        Assert.Equal("Fly", Triggers("Boss1").Last());
        Assert.Equal(0f, Find("Silhouette").transform.localPosition.y);
        Assert.Single(EngineHost.log, l => l == "[Social] achievement YOUR_ACHIEVEMENT_ID_KICK_BOSS1 100");
        Assert.False(Scene<GameManager>().isBossAppear);
        Assert.Equal("bace", Scene<BGMManager>().audioSource.clip.name);
        Assert.Equal(0.1f, Time.timeScale);
        Assert.Equal(3.5f, Scene<EnemyManager>().cha1Speed);

        // Twelve seconds later the music is back at full volume, the boss background has faded out
        // and time runs at 1.1.
        Run("wait 12");
        Assert.Equal(1f, Scene<BGMManager>().audioSource.volume);
        Assert.True(Find("BossBackground").GetComponent<SpriteRenderer>().color.a <= 0f);
        Assert.Equal(1.1f, Time.timeScale, 3);
    });

    [Fact]
    public void AMissEndsTheGameSavesAndShowsTheResult() => Fresh(() =>
    {
        StartPlaying();
        // A tap while the ball is in the Miss state past the judge line ends the game: time stops,
        // the player plays Miss and the stage music stops.
        Run(PerfectKick + "\n" + PerfectKick + "\nenter Judge Ball\ntap");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Miss", Triggers("Player").Last());
        Assert.False(Scene<BGMManager>().audioSource.isPlaying);
        Assert.Single(EngineHost.log, l => l.StartsWith("[Chartboost]"));
        // Game over saves the score, deaths, the front-death flag, dribbles and perfects, and
        // posts both the score and the perfect count to their leaderboards.
        string save = File.ReadAllText(TablePath("SaveData"));
        foreach (string row in new[] { "0\tscore\t2", "2\tdead\t1", "3\tdeadFront\tTrue", "5\tdribble\t2", "12\tperfect\t2" })
            Assert.Contains(row, save);
        Assert.Equal(2, Social.scores["YOUR_LEADERBOARD_ID_SCORE"]);
        Assert.Equal(2, Social.scores["YOUR_LEADERBOARD_ID_PERFECT"]);

        // Three seconds later the game-over track, the overlay at 0.7 alpha, the sunlight growth
        // and the best-score and credit animations have all started.
        Run("wait 3");
        Assert.Equal("gameover", Scene<BGMManager>().audioSource.clip.name);
        Assert.Equal(0.7f, Find("GameOverAlpha").GetComponent<SpriteRenderer>().color.a, 3);
        Assert.True(Find("Sunlight").transform.localScale.x >= 1f);
        Assert.Equal("BestScoreTextMove", Triggers("BestScoreText").Last());
        Assert.Equal("StartCredit", Triggers("CreditText").Last());

        // Showing the medal shrinks it and brings in the share button.
        Run("call GameManager.ShowMedalAndFaceBook");
        Assert.Equal("MedalScaleDown", Triggers("Medal").Last());
        Assert.Equal("EveryPlayScaleUp", Triggers("EveryPlayShare").Last());
    });

    [Fact]
    public void RestartReloadsWithoutTheIntroAndKeepsOneSdkGroup() => Fresh(() =>
    {
        StartPlaying();
        // ReStart reloads without the intro door, stops the recording and keeps the best score of
        // 1.
        Run(PerfectKick + "\nenter Judge Ball\ntap\nwait 3\ncall GameManager.ReStart");
        Assert.False(Everyplay.IsRecording());
        Assert.False(Find("Door").activeSelf);
        Assert.Equal("1", Label("BestScoreText"));

        // After the reload the player is back at x -6 and the start button works again. Objects
        // that outlive the reload exist once, not twice.
        Run("wait 1.2");
        Assert.Equal(-6f, Find("Player").transform.position.x);
        Assert.True(Scene<UIManager>().startButton.interactable);
        Assert.Single(EngineHost.ActiveObjects(), g => g.name == "SDKGroup");
        Assert.Single(EngineHost.ActiveObjects(), g => g.name == "RatingManager");
    });

    [Fact]
    public void WithTheSavedSoundOffNoEffectOrBossOrGameOverTrackPlays() => Fresh(() =>
    {
        // The save table is the bundled default with sound turned off and the tutorial marked as
        // seen, so StartGame goes straight into play.
        Directory.CreateDirectory(dataFolder);
        string bundled = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "DataStorage", "SaveData.txt"));
        File.WriteAllText(TablePath("SaveData"), bundled.Replace("sound\tOn", "sound\tOff").Replace("tutorial\tFalse", "tutorial\tTrue"));
        Launch();
        // The stage track is assigned but at volume 0, and no sound effect has played, even after
        // two Escape presses.
        Run("wait 4\ncall TouchManager.StartGame\nkey Escape\nkey Escape");
        Assert.Equal("first_ingame", Scene<BGMManager>().audioSource.clip.name);
        Assert.Equal(0f, Scene<BGMManager>().audioSource.volume);
        Assert.Empty(Scene<SFXManager>().aSource.oneShots);

        // Reaching the boss and then losing starts neither the boss track nor the game-over clip.
        Run("wait 40\nenter Judge Ball\ntap\nwait 3");
        Assert.False(Scene<BGMManager>().bossAudioSource.isPlaying);
        Assert.NotEqual("gameover", Scene<BGMManager>().audioSource.clip.name);
    });

    [Fact]
    public void BackgroundsTakeTurnsTheGroundHitPlaysOnceAndTheCameraFitsTheWidth() => Fresh(() =>
    {
        StartPlaying();
        // An orthographic size of about 15.80 is what fits the scene's width.
        Assert.Equal(15.80f, Camera.main.orthographicSize, 2);

        // Each background end passes the scroll to the next background. After Background2 and two
        // more ends, the turn wraps round to Background0.
        Run("enter BackgroundChecker BgEnd");
        Assert.True(Find("Background2").GetComponent<Animation>().isPlaying);
        Assert.False(Find("Background3").GetComponent<Animation>().isPlaying);
        Run("enter BackgroundChecker BgEnd\nenter BackgroundChecker BgEnd");
        Assert.True(Find("Background0").GetComponent<Animation>().isPlaying);

        var groundHit = Find("GroundHitParticle").GetComponent<ParticleSystem>();
        // The first ground hit after a shot plays the dust at the ball's x of 3. A second hit
        // before the next shot does not play it again.
        Run("enter EnemyChecker Bottom0\n" + PerfectKick + "\nmove Ball 3 -4\nhit Ground Ball");
        Assert.True(groundHit.isPlaying);
        Assert.Equal(3f, groundHit.transform.position.x);
        groundHit.Stop();
        Run("move Ball 5 -4\nhit Ground Ball");
        Assert.False(groundHit.isPlaying);

        // The pollen still advances while time is frozen at 0.
        Run("enter Judge Ball\ntap\nwait 0.5");
        Assert.Equal(0f, Time.timeScale);
        var pollen = Find("PollenParticle0").GetComponent<ParticleSystem>();
        Assert.True(pollen.simulatedTime > 0.4f);
        // After CheckBestScoreMove the pollen reads 0.5 rather than adding the 2-second wait on
        // top of its earlier time.
        Run("wait 2\ncall GameManager.CheckBestScoreMove\nwait 0.5");
        Assert.Equal(0.5f, pollen.simulatedTime, 2);
    });

    [Fact]
    public void TheSilhouetteShowsWhereTheReturningBallIsMet() => Fresh(() =>
    {
        StartPlaying();
        var heights = new System.Collections.Generic.List<float>();
        foreach (string enemy in new[] { "Bottom0", "Bottom1", "Bottom2", "Middle0" })
        {
            // Each enemy is hit by a shot, and the silhouette must sit at the height drawn for
            // that return. At least one of the four must be above 0, so the check does not pass
            // only on the default.
            Run("enter EnemyChecker " + enemy + "\n" + PerfectKick + "\nenter Ball " + enemy);
            float expected = SilhouetteHeight();
            Assert.Equal(expected, Find("Silhouette").transform.localPosition.y);
            heights.Add(expected);
        }
        Assert.Contains(heights, h => h > 0f);
    });

    /// <summary>Where the returning ball is met, above the player, for the height that was drawn.</summary>
    static float SilhouetteHeight()
    {
        // Top is met at 1.3 and Middle at 0.5. Any other type puts the silhouette at 0.
        switch (Scene<BallManager>().returnHeightType)
        {
            case BallManager.ReturnHeightType.Top:
                return 1.3f;
            case BallManager.ReturnHeightType.Middle:
                return 0.5f;
            default:
                return 0f;
        }
    }
}
