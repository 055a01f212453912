/*
 * Checks the save round trip: a test edits SaveData, writes it with SaveDataManager.Save, then
 * drops the manager so the next GetSaveData has to rebuild the data from the file.
 */
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    /// <summary>
    /// DestroyImmediate rather than Destroy removes the old manager before GetSaveData runs in the
    /// same frame, so a fresh instance is built.
    /// </summary>
    static SaveData Restart()
    {
        Object.DestroyImmediate(SaveDataManager.GetInstance().gameObject);
        return SaveDataManager.GetSaveData();
    }

    [Fact]
    public void J29_SaveIsEncryptedAndReadBackAtTheNextStart()
    {
        SaveData save = SaveDataManager.GetSaveData();
        string file = Path.Combine(SaveDir, "save_opencar.dat");
        Assert.True(File.Exists(file));
        save.SetScore(4321u);
        save.volume = 0.0f;
        save.SetAchievement(5, true);
        save.SetCarCount(29, 7u);
        save.ItemPowerUp = 1u;
        save.PlayerTip = 987654u;
        SaveDataManager.Save();
        // The tip value must not appear as plain decimal text anywhere in the file's bytes.
        Assert.DoesNotContain("987654", Encoding.UTF8.GetString(File.ReadAllBytes(file)));

        SaveData again = Restart();
        Assert.NotSame(save, again);
        Assert.Equal(4321u, again.GetScore(0));
        Assert.False(string.IsNullOrEmpty(again.GetDateTime(0)));
        Assert.Equal(0.0f, again.volume);
        Assert.True(again.GetAchievement(5));
        Assert.Equal(7u, again.GetCarCount(29));
        Assert.Equal(1u, again.ItemPowerUp);
        Assert.Equal(987654u, again.PlayerTip);
    }

    [Fact]
    public void SaveOfAnotherVersionIsNotTaken()
    {
        SaveData save = SaveDataManager.GetSaveData();
        save.PlayerTip = 50u;
        // Saving with ver set to 2 should make the next start reject the file and fall back to
        // defaults, so the tip reads 0 and ver reads 1.
        save.ver = 2;
        SaveDataManager.Save();

        SaveData again = Restart();
        Assert.Equal(0u, again.PlayerTip);
        Assert.Equal(1, again.ver);
    }

    [Fact]
    public void ScoresKeepTheTenBestInOrder()
    {
        SaveData save = SaveDataManager.GetSaveData();
        // Scores 10 to 120 go in rising order. The ten best are 120 down to 30, so 10 and 20 drop
        // out and index 10 reads 0.
        for (uint s = 1; s <= 12; s++) save.SetScore(s * 10);
        Assert.Equal(120u, save.GetScore(0));
        Assert.Equal(30u, save.GetScore(9));
        Assert.Equal(0u, save.GetScore(10));
    }
}
