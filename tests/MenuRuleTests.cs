/*
 * Drives the costume shop's price steps, purchases, locker shake and page buttons through the
 * launched scene. Calls the table parser and writer of GLManager directly by reflection. Shows how
 * an empty stored table falls back to the bundled one.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules that the menus rest on, and the tables behind them.</summary>
public class MenuRuleTests : GameTest
{
    [Fact]
    public void ThePriceStepsUpToFiveHundredAndStays() => Fresh(() =>
    {
        Launch();
        CostumeManager costumes = Scene<CostumeManager>();
        // Each SetNextPrice call raises _price once: it doubles from 60 to 240, then adds 60 per
        // call and stops at 500, which the repeated 500 proves holds.
        foreach (int price in new[] { 60, 120, 240, 300, 360, 420, 480, 500, 500 })
        {
            Invoke(costumes, "SetNextPrice");
            Assert.Equal(price, costumes._price);
        }
        // Every price label shows the last price reached, not one per costume.
        Assert.All(costumes._priceTexts, t => Assert.Equal("500", t.text));
    });

    [Fact]
    public void ABoughtCostumeIsWornForFreeAndTooFewCoinsShakeTheLocker() => Fresh(() =>
    {
        // With 40 coins, buying costume 1 leaves 10, so it cost 30; switching back to costume 0
        // then spends nothing and restores the Normal animator.
        StoreCostumes(40);
        Launch();
        Run("wait 4\nkey C\ncall CostumeManager.SetCostume 1\ncall CostumeManager.SetCostume 0");
        CostumeManager costumes = Scene<CostumeManager>();
        Assert.Equal("10", Label("CoinText"));
        Assert.Equal("Normal", Scene<PlayerManager>().pAnimator.runtimeAnimatorController.name);
        Assert.Equal(new[] { "True", "False", "Off" }, costumes.costumeValues.Take(3));

        Vector3 home = Find("Locker2").transform.localPosition;
        // Ten coins cannot pay for costume 2, so Locker2 shakes: it is off its place 0.04 s later
        // and back after another 0.5 s. Vector3.ToString rounds to two decimals, so positions are
        // compared within that rounding.
        Run("call CostumeManager.SetCostume 2\nwait 0.04");
        Assert.NotEqual(home.ToString(), Find("Locker2").transform.localPosition.ToString());
        Run("wait 0.5");
        Assert.Equal(home.ToString(), Find("Locker2").transform.localPosition.ToString());
        Assert.Equal("10", Label("CoinText"));
        Assert.Equal("Off", costumes.costumeValues[2]);
        Assert.Equal("Normal", Scene<PlayerManager>().pAnimator.runtimeAnimatorController.name);
    });

    [Fact]
    public void TheShopOpensOnTheWornPageAndItsPagesStopAtBothEnds() => Fresh(() =>
    {
        // With costume 10 worn the shop opens on page 2, the last one, so SetNextPage leaves it
        // there and NextPage stays hidden; three SetPrevPage calls stop at page 0.
        StoreCostumes(0, 10);
        Launch();
        Run("wait 4\ncall PopupManager.OpenPopup COSTUME\ncall CostumeManager.SetNextPage");
        Assert.True(Find("CostumePage2").activeSelf && Find("PageDot2").activeSelf && Find("PrevPage").activeSelf);
        Assert.False(Find("NextPage").activeSelf);
        Run("call CostumeManager.SetPrevPage\ncall CostumeManager.SetPrevPage\ncall CostumeManager.SetPrevPage");
        Assert.True(Find("CostumePage0").activeSelf && Find("PageDot0").activeSelf);
        Assert.False(Find("CostumePage1").activeSelf || Find("PrevPage").activeSelf);

        // Escape with the shop open only closes the shop; it does not also open the exit popup.
        Run("key Escape");
        Assert.False(Find("CostumePopup").activeSelf);
        Assert.False(Find("ExitPopup").activeSelf);
    });

    /// <summary>
    /// The third argument names the column the header row must start with; the parsed list comes
    /// back through args[1] because it is an out parameter.
    /// </summary>
    static List<Hashtable> Parse(string text, out bool success)
    {
        var args = new object[] { text, null, "saveID" };
        success = (bool)Invoke(typeof(GLManager), "ParseCSVToTableList", args);
        return (List<Hashtable>)args[1];
    }

    [Fact]
    public void TheParserStartsAtTheHeaderAndKeepsShortRowsShort()
    {
        // The line before the header is skipped, as are the blank line and the carriage returns.
        // The extra fourth field has no column and is dropped, leaving three keys. The short row
        // "1 sound" gets no saveValue key at all.
        List<Hashtable> rows = Parse("version 2\nsaveID\tsaveName\tsaveValue\r\n\n0\tscore\t5\textra\r\n1\tsound\n", out bool success);
        Assert.True(success);
        Assert.Equal(2, rows.Count);
        Assert.Equal("5", rows[0]["saveValue"]);
        Assert.Equal(3, rows[0].Count);
        Assert.False(rows[1].ContainsKey("saveValue"));

        // Text without the header gives an empty list yet success, while empty text gives failure.
        Assert.Empty(Parse("no header here\n0\tscore\t5", out success));
        Assert.True(success);
        Parse("", out success);
        Assert.False(success);
    }

    [Fact]
    public void TablesAreWrittenBackWithTheirHeaderInTheGivenOrder()
    {
        var row = new Hashtable { { "saveID", "1" }, { "saveName", "Score" }, { "saveValue", 42 } };
        // With a column list the header follows that order; with null the row's own keys are used,
        // as the one-key case shows. An empty list writes nothing and returns false.
        Assert.True(GLManager.ParseTableListToCSV(new List<Hashtable> { row }, out string text, new List<string> { "saveID", "saveName", "saveValue" }));
        Assert.Equal("saveID\tsaveName\tsaveValue\n1\tScore\t42", text);

        Assert.True(GLManager.ParseTableListToCSV(new List<Hashtable> { new Hashtable { { "coin", 3 } } }, out text, null));
        Assert.Equal("coin\n3", text);
        Assert.False(GLManager.ParseTableListToCSV(new List<Hashtable>(), out text, null));
    }

    [Fact]
    public void AnEmptyStoredTableIsReplacedByTheBundledOne() => Fresh(() =>
    {
        Directory.CreateDirectory(dataFolder);
        // An empty stored TextData is replaced by the bundled table on launch, so the credit text
        // and the file's header come back.
        File.WriteAllText(TablePath("TextData"), "");
        Launch();
        Assert.Equal("Thanks for playing!", Label("CreditText"));
        Assert.StartsWith("textID\teng", File.ReadAllText(TablePath("TextData")));

        var args = new object[] { "NoSuchSheet", null, "saveID" };
        // A sheet with no table behind it gives an empty list.
        Invoke(typeof(GLManager), "LoadData", args);
        Assert.Empty((List<Hashtable>)args[1]);
    });
}
