/*
 * Loads the master tables through MasterDBManager and checks their row counts, the car ids, and
 * how text tags map to rows. Also checks that random car picks respect each car's appearance value
 * and never pick the limousine. Local text is chosen by the LANG variable, which GameTest sets to
 * English for each test.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MasterDataTests : GameTest
{
    [Fact]
    public void LoadsAllSixTables()
    {
        MasterDBManager db = MasterDBManager.GetInstance();
        Assert.Equal(157, db.m_AchievementMast.item.Count);
        Assert.Equal(Enumerable.Range(1, 29), db.m_CarMast.item.Select(c => c.carID));
        Assert.Equal(3, db.m_ItemMast.item.Count);
        Assert.Equal(3, db.m_SoundBGMMast.item.Count);
        Assert.Equal(7, db.m_SoundSEMast.item.Count);
        // Each TextTag value is used as an index into the local text rows, so the enum's order
        // must match the table's tag order.
        Assert.All(Enum.GetValues(typeof(TextTag)).Cast<TextTag>(), t => Assert.Equal(t.ToString(), db.m_LocalTextMast.item[(int)t].tag));
        // Achievements of type 4 are the per-car ones, so their param must be a car id from 1 to
        // 29.
        Assert.All(db.m_AchievementMast.item.Where(a => a.type == 4), a => Assert.InRange(a.param, 1, 29));
    }

    [Fact]
    public void RandomCarHonoursAppearanceAndNeverPicksTheLimousine()
    {
        // With a first argument of 0, 400 draws must only give cars whose appearPrm001 is 0. At
        // 1000, later cars appear as well.
        var early = Enumerable.Range(0, 400).Select(_ => MasterDBManager.GetCarMastRandom(0u, 9999u)).ToList();
        Assert.All(early, c => Assert.Equal(0, c.appearPrm001));
        var late = Enumerable.Range(0, 400).Select(_ => MasterDBManager.GetCarMastRandom(1000u, 9999u)).ToList();
        Assert.DoesNotContain(late, c => c.type == GameDefain.CAR_TYPE_LIMOUSI);
        Assert.Contains(late, c => c.appearPrm001 > 0);
    }

    [Fact]
    public void LocalTextByTagAndByNameInBothLanguages()
    {
        Assert.Equal("OK", TextManager.GetText(TextTag.COMMON_OK));
        Assert.Equal("Plays", MasterDBManager.GetLocalText("RECORD_002_TITLE"));
        // An unknown tag gives an empty string rather than failing.
        Assert.Equal(string.Empty, MasterDBManager.GetLocalText("NO_SUCH_TAG"));
        // Changing LANG switches the language of later lookups in the same test.
        Environment.SetEnvironmentVariable("LANG", "ja_JP.UTF-8");
        Assert.Equal("プレイ回数", MasterDBManager.GetLocalText("RECORD_002_TITLE"));
        Assert.Equal("ランキング", TextManager.GetText(TextTag.RMC_BUTTON_RANKING));
    }
}
