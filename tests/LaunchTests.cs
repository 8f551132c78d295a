/*
 * Checks what launching the app does. The first launch on an empty data folder copies the five
 * bundled tables into it as PD*.pdd files, shows zero coins and score, plays the intro and starts
 * the sign-in, ad, Facebook, PlayHaven and analytics services. A later launch on the same folder
 * reads the stored tables instead of the bundled ones.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void FirstLaunchCopiesTheTablesPlaysTheIntroAndStartsTheServices() => Fresh(() =>
    {
        Launch();
        // The checks below are taken after the example's wait command has let four seconds of the
        // intro pass.
        Run("wait 4");

        foreach (string table in new[] { "SaveData", "CostumeData", "TextData", "StageData", "PatternData" })
            Assert.True(File.Exists(TablePath(table)), table);
        Assert.Equal("0", Scene<GameManager>().bestScoreText.text);
        Assert.Equal("0", Scene<UIManager>().coinText.text);
        Assert.Equal("Thanks for playing!", Scene<GameManager>().creditText.text);
        Assert.Equal("Normal", Scene<PlayerManager>().pAnimator.runtimeAnimatorController.name);
        Assert.True(Find("Door").GetComponent<Animation>().isPlaying);
        Assert.Equal(7f, Find("IntroBottom").GetComponent<Rigidbody2D>().velocity.x);
        Assert.Equal(-6f, Find("Player").transform.position.x);
        Assert.Contains("UIOn", Find("UI").GetComponent<Animator>().triggers);
        Assert.Contains("TitleOn", Find("Title").GetComponent<Animator>().triggers);
        Assert.True(Scene<UIManager>().startButton.interactable);
        Assert.True(Social.localUser.authenticated && GooglePlayGames.PlayGamesPlatform.activated);
        Assert.True(UnityEngine.Advertisements.Advertisement.isInitialized);
        Assert.Contains("FB.Init completed: Is user logged in? False", EngineHost.log);
        Assert.Contains("[PlayHaven] app open", EngineHost.log);
        Assert.Equal("YOUR_ANALYTICS_USER_ID", UnityEngine.Analytics.Analytics.userId);
    });

    [Fact]
    public void ASecondLaunchLoadsTheStoredTables()
    {
        Fresh(() =>
        {
            Launch();
            // Both launches of this test share its data folder, so raising the stored coin row
            // from 0 to 77 shows on the second launch only if it loads the stored file rather than
            // the bundled one.
            File.WriteAllText(TablePath("CostumeData"), File.ReadAllText(TablePath("CostumeData")).Replace("0\tcoin\t0", "0\tcoin\t77"));
        });
        Fresh(() =>
        {
            Launch();
            Assert.Equal("77", Scene<UIManager>().coinText.text);
        });
    }
}
