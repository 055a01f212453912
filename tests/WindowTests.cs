/*
 * Opens the shop and record windows from the title and checks them against the save. Purchases and
 * the free item paid for by an ad change the tip and item counts. The record tab builds rows from
 * play and car counts, and the achievement and ranking tabs replace that list. Row check marks,
 * tab sprites and texts are read by their scene paths.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// The shop and record windows, opened from the title.
public class WindowTests : GameTest
{
    /// <summary>
    /// Path prefix of the shop list rows; a row is found by appending ui09_shoplist and its number.
    /// </summary>
    const string List = "null/window/winin/mask/list/";

    public WindowTests() { StartTitle(); }

    /// <summary>
    /// A row counts as checked whenever its check child exists at all.
    /// </summary>
    static bool Checked(int row) { return Host.Find(List + "ui09_shoplist" + row + "/check") != null; }

    [Fact]
    public void J9_BuyingTakesThePriceOnlyWhenAffordableAndNotOwned()
    {
        SaveData save = SaveDataManager.GetSaveData();
        save.PlayerTip = 3500u;
        Host.Click("shop");
        Assert.Equal("3500", TextAt("coin/Text_num"));
        Assert.Equal(new[] { "3000", "2000", "1000" }, new[] { 2, 3, 4 }.Select(i => TextAt(List + "ui09_shoplist" + i + "/Text_num")));
        Assert.False(Checked(2));

        // item1 costs 3000 of the 3500 tips, leaving 500. Its row, the coin label and the title
        // icon all update at once.
        Host.Click("item1");
        Assert.Equal(500u, save.PlayerTip);
        Assert.Equal(1u, save.ItemContinueCoin);
        Assert.True(Checked(2));
        Assert.Equal("500", TextAt("coin/Text_num"));
        Assert.NotNull(Host.Find("continue_icon"));

        // Buying item1 again is refused because it is already owned. item3, whose row 4 is priced
        // 1000, is refused because only 500 remain.
        Host.Click("item1");
        Host.Click("item3");
        Assert.Equal(500u, save.PlayerTip);
        Assert.Equal(1u, save.ItemContinueCoin);
        Assert.Equal(0u, save.ItemDoubleTip);
        Assert.False(Checked(4));

        // The purchase survives a reboot, so it was written to the save.
        Host.Start("Boot");
        Assert.Equal(1u, SaveDataManager.GetSaveData().ItemContinueCoin);
        Assert.Equal(500u, SaveDataManager.GetSaveData().PlayerTip);
    }

    [Fact]
    public void J10_FreeItemByAdOnceUntilTheNextResult()
    {
        SaveData save = SaveDataManager.GetSaveData();
        Host.Click("shop");
        Host.Click("free");
        // With playAdvertisement left as it was, pressing free shows no ad.
        Assert.DoesNotContain(Log, l => l.StartsWith("ad:"));

        save.playAdvertisement = 1;
        save.ItemContinueCoin = 1u;
        // Closing and reopening the shop makes it read the changed save.
        Host.Click("close");
        Host.Click("shop");
        Assert.False(Checked(1));
        Host.Click("free");
        Assert.Contains("ad: shown default", Log);
        // The ad grants exactly one of power-up or double tip, not the continue coin that is
        // already owned, and it marks row 1. A second press shows no further ad.
        Assert.Equal(1u, save.ItemPowerUp + save.ItemDoubleTip);
        Assert.Equal(1u, save.ItemContinueCoin);
        Assert.True(Checked(1));
        Host.Click("free");
        Assert.Single(Log, l => l.StartsWith("ad:"));
    }

    [Theory]
    [InlineData("shop", "UI_Shop")]
    [InlineData("record", "UI_Record")]
    public void J11_J15_WindowsCloseByButtonOrBackKey(string button, string window)
    {
        Host.Click(button);
        Assert.NotNull(Host.Find(window));
        Host.Click("null/window/close");
        Assert.Null(Host.Find(window));
        Host.Click(button);
        Host.Back();
        Assert.Null(Host.Find(window));
    }

    [Fact]
    public void J12_RecordsTabListsThirtySevenRowsFromTheSave()
    {
        SaveData save = SaveDataManager.GetSaveData();
        save.playCount = 12;
        save.SetCarCount(29, 3u);
        Host.Click("record");
        var rows = Host.Find("mask/listrec").transform.Cast<Transform>().ToList();
        // There are 37 rows. Row 1 pairs Plays with playCount, and the last row shows car 29's
        // count set above.
        Assert.Equal(37, rows.Count);
        Assert.Equal(new[] { "Plays", "12" }, new[] { "Text00", "Text01" }.Select(t => rows[1].Find(t).GetComponent<UnityEngine.UI.Text>().text));
        Assert.Equal("Limousine", rows[36].Find("Text00").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("3", rows[36].Find("Text01").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("ui_tab_on", Host.Find("window/Button00").GetComponent<UnityEngine.UI.Image>().sprite.name);
    }

    [Fact]
    public void J13_AchievementsTabShowsProgressOrACheck()
    {
        SaveData save = SaveDataManager.GetSaveData();
        save.playCount = 2;
        save.SetAchievement(1, true);
        Host.Click("record");
        Host.Click("achieve");
        var rows = Host.Find("mask/list").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
        // Switching tabs clears the record rows, leaving 157 active achievement rows.
        Assert.Equal(157, rows.Count);
        Assert.Null(Host.Find("mask/listrec/RecordRow"));
        // Achievement 1 is set, so the first row shows its check and hides the progress bar. The
        // second row shows playCount 2 of 3, with each number padded to four characters.
        Assert.NotNull(rows[0].Find("check").gameObject.activeSelf ? rows[0] : null);
        Assert.False(rows[0].Find("bar").gameObject.activeSelf);
        Assert.Equal("Player 3", rows[1].Find("Text00").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("   2/   3", rows[1].Find("bar/Text").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("ui_tab_on", Host.Find("window/Button01").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.Equal("ui_tab_off", Host.Find("window/Button00").GetComponent<UnityEngine.UI.Image>().sprite.name);
    }

    [Fact]
    public void J14_RankingTabListsTheTenBestScoresWithDates()
    {
        SaveData save = SaveDataManager.GetSaveData();
        save.SetScore(700u);
        save.SetScore(900u);
        Host.Click("record");
        Host.Click("Button02/ranking");
        var rows = Host.Find("mask/list").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
        // Ten rows show even though only two scores are stored. 900 is listed above 700, and its
        // date matches GetDateTime(0) and is not empty.
        Assert.Equal(10, rows.Count);
        Assert.Equal("900", rows[0].Find("Text01").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("700", rows[1].Find("Text01").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(save.GetDateTime(0), rows[0].Find("Text02").GetComponent<UnityEngine.UI.Text>().text);
        Assert.NotEqual("", rows[0].Find("Text02").GetComponent<UnityEngine.UI.Text>().text);
    }
}
