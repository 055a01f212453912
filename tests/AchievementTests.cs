/*
 * Checks that MainInfo's count and score methods both update the SaveData counters and unlock the
 * achievements they reach. Each test sets counters just below a threshold, builds a finished game
 * with Game and calls one method. It then asserts that the reached id is unlocked and the next id
 * of the same kind is not.
 */
using UnityEngine;
using Xunit;

/// Achievement ids by type in AchievementMast: play count 1-12, total score 13-24, max score 25-36,
/// per car 37-123 (three a car), achievements 124-133, combo 134-145, total cars 146-157.
public class AchievementTests : GameTest
{
    [Fact]
    public void CountsUnlockTheirAchievementsOnceReached()
    {
        SaveData save = SaveDataManager.GetSaveData();
        save.playCount = 2;
        save.TotalOpenCar = 5;
        save.SetCarCount(1, 5);
        MainInfo info = Game(5);

        info.AddPlayCount();
        Assert.Equal(3, save.playCount);
        // Plays go from 2 to 3, which unlocks the second play-count id (2) but not the third (3).
        Assert.True(save.GetAchievement(2));
        Assert.False(save.GetAchievement(3));

        info.CheckOpenCar();
        Assert.Equal(10u, save.TotalOpenCar);
        Assert.True(save.GetAchievement(146));
        Assert.False(save.GetAchievement(147));

        info.CheckIndividualOpenCarNum();
        Assert.Equal(10u, save.GetCarCount(1));
        // Car 1's count goes from 5 to 10. Its three per-car ids are 37 to 39, so 38 unlocks, 39
        // stays locked, and 40 is car 2's first.
        Assert.True(save.GetAchievement(38));
        Assert.False(save.GetAchievement(39));
        Assert.False(save.GetAchievement(40));

        Assert.True(info.CheckCombo());
        Assert.Equal(5u, save.MaxCombo);
        Assert.True(save.GetAchievement(135));
        Assert.False(save.GetAchievement(136));
        // MaxCombo already holds 5, so a repeat check finds no new record and returns false.
        Assert.False(info.CheckCombo());
    }

    [Fact]
    public void ScoresUnlockTotalAndMaxScoreAchievements()
    {
        SaveData save = SaveDataManager.GetSaveData();
        save.totalScore = 950u;
        MainInfo info = Game(7);
        // Seven normal opens score 10, then 3 more for each combo step.
        Assert.Equal(10u + 13u + 16u + 19u + 22u + 25u + 28u, info.Score);

        info.AddTotalScore();
        Assert.Equal(950u + 133u, save.totalScore);
        Assert.True(save.GetAchievement(13));
        Assert.False(save.GetAchievement(14));

        Assert.True(info.CheckMaxScore());
        Assert.True(save.GetAchievement(25));
        Assert.False(save.GetAchievement(26));
        Assert.Equal(133u, save.maxScore);
        Assert.Equal(133u, save.GetScore(0));
        Assert.False(info.CheckMaxScore());
    }

    [Fact]
    public void EnoughUnlocksUnlockTheAchievementOnes()
    {
        SaveData save = SaveDataManager.GetSaveData();
        save.achieveCount = 2;
        Game(0).AddPlayCount();
        Assert.True(save.GetAchievement(1));
        // Play 1 unlocks id 1, raising achieveCount from 2 to 3, which is expected to unlock id
        // 124. That unlock is counted too, giving 4.
        Assert.True(save.GetAchievement(124));
        Assert.False(save.GetAchievement(125));
        Assert.Equal(4, save.achieveCount);
    }
}
