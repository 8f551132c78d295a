/*
 * Drives the game through a scripted command runner inside Fresh scopes. Scripts use "wait",
 * "key", "call", "pause" and "resume" lines. The tests then check which scene objects are active,
 * label texts, saved tab-separated tables, PlayerPrefs, Time.timeScale and log lines written by
 * the stubbed Social, Facebook, Everyplay, ads and notification services. Most tests begin with
 * Launch or StartPlaying before any command. The costume test uses two Fresh scopes, so the second
 * one sees only what the first wrote to disk.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>The menus, popups and services, each from the example's commands.</summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// The first scope seeds 500 coins. Buying costume 3 at price 30 leaves 500 - 30 = 470. The
    /// next price then shows 60. The second scope relaunches without seeding and must read 470
    /// coins, the Brazil costume and price 60 back from the saved table.
    /// </summary>
    [Fact]
    public void TheCostumeShopSellsACostumeThatStaysWornAfterRestartAndRelaunch()
    {
        Fresh(() =>
        {
            StoreCostumes(500);
            Launch();
            // Four seconds of play pass before key C, and the popup must then open on page 0 with
            // only the forward arrow.
            Run("wait 4\nkey C");
            Assert.True(Find("CostumePopup").activeSelf && Find("CostumePage0").activeSelf && Find("PageDot0").activeSelf);
            Assert.True(Find("NextPage").activeSelf && !Find("PrevPage").activeSelf);
            Assert.Equal("500", Label("CostumeCoinText"));
            Assert.Equal("30", Label("Price3"));
            Assert.True(Find("Flag0").activeSelf);

            // There are three pages. NextPage hides on page 2 and PrevPage hides on page 0, so two
            // steps back return to the start.
            Run("call CostumeManager.SetNextPage");
            Assert.True(Find("CostumePage1").activeSelf && Find("PageDot1").activeSelf && Find("PrevPage").activeSelf);
            Run("call CostumeManager.SetNextPage");
            Assert.True(Find("CostumePage2").activeSelf && !Find("NextPage").activeSelf);
            Run("call CostumeManager.SetPrevPage\ncall CostumeManager.SetPrevPage");
            Assert.True(Find("CostumePage0").activeSelf && !Find("PrevPage").activeSelf);

            // The purchase must update both coin labels, swap the player's animator controller and
            // move the selection flag from 0 to 3.
            Run("call CostumeManager.SetCostume 3");
            Assert.Equal("470", Label("CostumeCoinText"));
            Assert.Equal("470", Label("CoinText"));
            Assert.Equal("Brazil", Scene<PlayerManager>().pAnimator.runtimeAnimatorController.name);
            Assert.Equal("60", Label("Price4"));
            Assert.True(Find("Flag3").activeSelf && !Find("Flag0").activeSelf);
            Assert.Contains("[Analytics] BuyCostume CostumeName=Brazil, CostumePrice=30", EngineHost.log);
            // Rows are index, key and value separated by tabs. Row 2 shows the old Normal costume
            // is no longer worn.
            string table = File.ReadAllText(TablePath("CostumeData"));
            foreach (string row in new[] { "0\tcoin\t470", "1\tprice\t60", "2\tNormal\tFalse", "5\tBrazil\tTrue" })
                Assert.Contains(row, table);

            Run("call PopupManager.ClosePopup");
            Assert.False(Find("CostumePopup").activeSelf);
            // The one-second wait gives the restarted scene time to reload before the coin label
            // and costume are read.
            Run("call GameManager.ReStart\nwait 1");
            Assert.Equal("470", Label("CoinText"));
            Assert.Equal("Brazil", Scene<PlayerManager>().pAnimator.runtimeAnimatorController.name);
        });
        Fresh(() =>
        {
            Launch();
            Assert.Equal("470", Label("CoinText"));
            Assert.Equal("Brazil", Scene<PlayerManager>().pAnimator.runtimeAnimatorController.name);
            Assert.Equal(60, Scene<CostumeManager>()._price);
        });
    }

    [Fact]
    public void TheBackKeyPausesAndResumesOrClosesTheExpandMenu() => Fresh(() =>
    {
        StartPlaying();
        // A scale of 0.5 rather than 1 proves that resuming restores the scale that was running
        // before the pause and does not simply reset it to 1.
        Time.timeScale = 0.5f;
        Run("key Escape");
        Assert.True(Find("ExitPopup").activeSelf);
        Assert.Equal(new[] { "PAUSE", "Do you want to quit the game?", "CANCEL", "EXIT" },
            new[] { "Title", "Content", "Button1", "Button2" }.Select(s => Label("ExitPopup" + s)));
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Find("BallTouch").activeSelf);
        // While paused the animator runs on scaled time, which is frozen at scale 0. After
        // resuming it switches back to unscaled time.
        Assert.Equal(AnimatorUpdateMode.Normal, Scene<PlayerManager>().pAnimator.updateMode);
        Assert.Equal("OpenPopup", Scene<SFXManager>().aSource.oneShots.Last().name);

        Run("key K");
        Assert.False(Find("ExitPopup").activeSelf);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.True(Find("BallTouch").activeSelf);
        Assert.Equal(AnimatorUpdateMode.UnscaledTime, Scene<PlayerManager>().pAnimator.updateMode);

        // When the expand menu is open, Escape closes that menu instead of opening the exit popup.
        Run("call ExpandMenu.SetActive true\nkey Escape");
        Assert.False(Find("ExpandMenu").activeSelf);
        Assert.False(Find("ExitPopup").activeSelf);
    });

    [Fact]
    public void TheRatingGameCenterAndExitPopupsShowTheirTexts() => Fresh(() =>
    {
        Launch();
        Run("wait 0.1\ncall PopupManager.OpenPopup RATING");
        Assert.Equal(new[] { "RATE THIS GAME", "Enjoying the game?\nPlease give it a rating.", "CANCEL", "RATE", "DON'T ASK AGAIN" },
            new[] { "Title", "Content", "Button1", "Button2", "Button3" }.Select(s => Label("RatingPopup" + s)));
        // After NoMoreRating, twelve more CheckRating calls must never reopen the popup. Row 13 of
        // SaveData stores the refusal.
        Run("call RatingManager.NoMoreRating\ncall PopupManager.ClosePopup");
        for (int i = 0; i < 12; i++) Run("call RatingManager.CheckRating");
        Assert.False(Find("RatingPopup").activeSelf);
        Assert.Contains("13\trating\tFalse", File.ReadAllText(TablePath("SaveData")));

        Run("call PopupManager.OpenPopup GAMECENTER");
        Assert.Equal("GAME CENTER", Label("GameCenterPopupTitle"));
        Assert.Equal("Sign in to see the leaderboards\nand achievements.", Label("GameCenterPopupContent"));

        // Quitting schedules local notification 1 with the comeback text before requesting the
        // quit.
        Run("call PopupManager.ExitGame");
        Assert.Equal("The baddies are back! Come and kick them away.", LocalNotification.pending[1]);
        Assert.True(EngineHost.quitRequested);
    });

    [Fact]
    public void GoingToTheBackgroundPausesRemindsAndResetsAdsAfterThreeHours() => Fresh(() =>
    {
        StartPlaying();
        // Pause stands for the app going to the background. It shows the exit popup and schedules
        // notification 1, and resume cancels every pending notification.
        Run("pause");
        Assert.True(Find("ExitPopup").activeSelf);
        Assert.True(LocalNotification.pending.ContainsKey(1));
        Run("resume");
        Assert.Empty(LocalNotification.pending);

        // Escape closes the exit popup here. Pausing with the rating popup open must leave that
        // popup hidden.
        Run("key Escape\ncall PopupManager.OpenPopup RATING\npause");
        Assert.False(Find("RatingPopup").activeSelf);
        UnityAdsManager.instance.deathCount = 3;
        PlayerPrefs.SetString("InHouseAd", "True");
        // A short background stay keeps the ad death count and the in-house ad flag.
        Run("resume\npause\nresume");
        Assert.Equal(3, UnityAdsManager.instance.deathCount);

        Run("pause");
        // Moving the stored pause time back three hours makes the next resume reset deathCount to
        // 0 and set InHouseAd to "False".
        SetField(PopupManager.instance, "_pauseTime", DateTime.Now.AddHours(-3));
        Run("resume");
        Assert.Equal(0, UnityAdsManager.instance.deathCount);
        Assert.Equal("False", PlayerPrefs.GetString("InHouseAd", ""));
    });

    [Fact]
    public void LeaderboardsAndAchievementsShowWhatWasReportedOrSignInFirst() => Fresh(() =>
    {
        Launch();
        Run("wait 0.1");
        // The DEAD achievement is reported at 100. The score 12.9 appears as 12 in the leaderboard
        // log.
        PlayGameCenter.instance.CheckAchieve(PlayGameCenter.CheckAchiveType.DEAD);
        PlayGameCenter.instance.ReportScore(PlayGameCenter.ReportType.SCORE, 12.9f);
        Run("call PlayGameCenter.ShowAchievementUI\ncall PlayGameCenter.ShowLeaderboardUI");
        Assert.Contains("[Social] achievements: YOUR_ACHIEVEMENT_ID_KICK_1DEAD 100", EngineHost.log);
        Assert.Contains("[Social] leaderboards: YOUR_LEADERBOARD_ID_SCORE 12", EngineHost.log);

        ((LocalUser)Social.localUser).authenticated = false;
        // With the local user signed out, showing leaderboards signs in again, giving a second
        // "signed in" line, but does not list the leaderboards a second time.
        Run("call PlayGameCenter.ShowLeaderboardUI");
        Assert.Equal(2, EngineHost.log.Count(l => l == "[Social] signed in"));
        Assert.Single(EngineHost.log, l => l.StartsWith("[Social] leaderboards"));
    });

    [Fact]
    public void SharingPostsToFacebookAndUploadsTheRecording() => Fresh(() =>
    {
        StartPlaying();
        // The first feed call only logs in. The second posts the feed, whose text must include the
        // best score and hit count.
        Run("call SDKManager.CallFacebookFeed");
        Assert.True(FB.IsLoggedIn);
        Assert.DoesNotContain(EngineHost.log, l => l.StartsWith("[Facebook] feed"));
        Run("call SDKManager.CallFacebookFeed\ncall FacebookManager.TakeScreenshot\nwait 0.1");
        Assert.Contains(EngineHost.log, l => l.StartsWith("[Facebook] feed: ") && l.Contains(" : BestScore 0 Hits |"));
        Assert.Contains(EngineHost.log, l => l.StartsWith("[Facebook] POST me/photos: image=InteractiveConsole.png"));

        // StartPlaying has already begun recording, so one upload stops it, attaches the combo
        // metadata and shows the share button.
        Assert.True(Everyplay.IsRecording());
        Run("call EveryPlayManager.UploadEveryplay");
        Assert.False(Everyplay.IsRecording());
        Assert.Equal(0, Everyplay.metadata["combo"]);
        Assert.True(Find("EveryPlayShare").activeSelf);
        Run("wait 0.1\ncall EveryPlayManager.OpenEveryPlay");
        Assert.False(Find("EveryPlayShare").activeSelf);
        Assert.Contains("[Everyplay] opened", EngineHost.log);
        // Counting the earlier upload, there are three uploads in total, one of them after a
        // restart, so three "Upload Complete" lines are expected.
        Run("call EveryPlayManager.UploadEveryplay\nwait 0.1\ncall GameManager.ReStart\nwait 1.2\ncall EveryPlayManager.UploadEveryplay\nwait 0.1");
        Assert.Equal(3, EngineHost.log.Count(l => l == "Upload Complete"));

        // FaceCamStart toggles: the first call starts a session and the second stops it.
        Run("call EveryPlayManager.FaceCamStart\nwait 0.2");
        Assert.True(Everyplay.FaceCamIsSessionRunning());
        Run("call EveryPlayManager.FaceCamStart\nwait 0.1");
        Assert.False(Everyplay.FaceCamIsSessionRunning());
    });

    [Fact]
    public void AdsTakeTurnsAndMoreGamesAreAskedFor() => Fresh(() =>
    {
        Launch();
        // The simple ads alternate, skippable first, then the result video. CheckReadyAd adds a
        // third result video.
        Run("wait 0.1\ncall UnityAdsManager.SimpleShowAd\ncall UnityAdsManager.SimpleShowAd\ncall UnityAdsManager.CheckReadyAd");
        Assert.Equal(new[] { "skipOnVideo", "gameresultvideo", "gameresultvideo" }, Advertisement.shown);
        Assert.Contains("The ad was successfully shown.", EngineHost.log);
        // Without network, CheckReadyAd shows nothing, so the count stays at three while the
        // more-games request is still logged.
        Application.internetReachability = NetworkReachability.NotReachable;
        Run("call UnityAdsManager.CheckReadyAd\nwait 0.1\ncall PlayHavenManager.ShowMoreGames");
        Assert.Equal(3, Advertisement.shown.Count);
        Assert.Contains("[PlayHaven] content request more_games", EngineHost.log);
    });

    [Fact]
    public void FacebookSaysLoggedInOnlyWhenTheLoginHasNoError() => Fresh(() =>
    {
        Launch();
        Run("wait 0.1");
        // A result carrying an error text logs "Failed". Only a result with a null error logs
        // "Logged In".
        Invoke(FacebookManager.instance, "LoginCallback", new FBResult("", "cancelled"));
        Assert.DoesNotContain("Logged In", EngineHost.log);
        Assert.Contains("Failed", EngineHost.log);
        Invoke(FacebookManager.instance, "LoginCallback", new FBResult("{}", null));
        Assert.Contains("Logged In", EngineHost.log);
    });
}
