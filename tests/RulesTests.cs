/*
 * Checks scoring, time and appearance rules directly on GameScore, MainInfo and
 * RunObjCreateControl. HitCar makes a car of a given id already hit at a crazy or a normal spot.
 * Choices loads the Main scene with Random seeded to 3, so each appearance sequence repeats
 * exactly. Gap lengths in those sequences give the limits on how often limousines and buffaloes
 * come.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// The scoring, time and appearance rules the game rests on.
public class RulesTests : GameTest
{
    /// A car hit at the player's line: in the crazy zone at x 0, a normal hit at x 1.
    static CarControl HitCar(int id, bool crazy)
    {
        CarResources.PreloadAll();
        CarControl car = new GameObject("car").AddComponent<CarControl>();
        car.Create(id, 0.0f);
        car.transform.position = new Vector3(crazy ? 0.0f : 1.0f, 0.0f, 0.0f);
        // A hit works at both x 0 and x 1, but only x 0 counts as crazy.
        Assert.True(car.Hit(0.0f));
        Assert.Equal(crazy, car.GetCrazyOpen());
        return car;
    }

    [Fact]
    public void ScoreGrowsWithTheComboAndCrazyOrLimousineMultiplyByTen()
    {
        var score = new GameScore();
        CarControl normal = HitCar(1, false);
        var gained = new List<uint>();
        for (int i = 0; i < 12; i++)
        {
            uint before = score.Score;
            score.AddScoreCar(normal);
            gained.Add(score.Score - before);
        }
        // Each combo step adds 3 to a base of 10, up to 40 at the eleventh open; the twelfth adds
        // only 42.
        Assert.Equal(new uint[] { 10, 13, 16, 19, 22, 25, 28, 31, 34, 37, 40, 42 }, gained);
        score.ComboMiss();
        // A miss records 12 as the highest combo and resets the combo to 0.
        Assert.Equal(12u, score.MaxCombo);
        Assert.Equal(0u, score.Combo);

        uint start = score.Score;
        score.AddScoreCar(HitCar(1, true));
        // With the combo back at its start, a crazy open scores ten times 10.
        Assert.Equal(start + 100u, score.Score);
        score.ComboMiss();
        score.AddScoreCar(HitCar(29, false));
        // A plain limousine (id 29) also scores 100.
        Assert.Equal(start + 200u, score.Score);
        score.ComboMiss();
        score.AddScoreCar(HitCar(29, true));
        // A crazy limousine applies both tenfold factors: 1000.
        Assert.Equal(start + 1200u, score.Score);
        Assert.True(score.CheckScore());
        Assert.Equal(start + 1200u, score.Score);
    }

    [Fact]
    public void TamperedScoreFailsTheCheckAndIsCleared()
    {
        var score = new GameScore();
        score.AddScoreCar(HitCar(1, false));
        score.AddOpenCar();
        score.ComboMiss();
        FieldInfo stored = typeof(GameScore).GetField("m_Scroe", BindingFlags.NonPublic | BindingFlags.Instance);
        // Flipping one bit of the stored field, read under its name m_Scroe, makes the check fail.
        // Score, opened cars and highest combo are all cleared.
        stored.SetValue(score, (uint)stored.GetValue(score) ^ 0x100u);
        Assert.False(score.CheckScore());
        Assert.Equal(0u, score.Score);
        Assert.Equal(0u, score.OpenCar);
        Assert.Equal(0u, score.MaxCombo);
    }

    [Fact]
    public void TotalsStopAtTheScoreLimit()
    {
        SaveData save = SaveDataManager.GetSaveData();
        // Both totals start 5 below the limit and then gain more than 5, so they stop at
        // SCORE_LIMIT.
        save.totalScore = GameDefain.SCORE_LIMIT - 5u;
        save.PlayerTip = GameDefain.SCORE_LIMIT - 5u;
        MainInfo info = Game(1);
        info.AddTotalScore();
        info.CheckPlayerTip();
        Assert.Equal(GameDefain.SCORE_LIMIT, save.totalScore);
        Assert.Equal(GameDefain.SCORE_LIMIT, save.PlayerTip);
    }

    [Fact]
    public void TimeBonusShrinksAsMoreCarsAreOpened()
    {
        var info = new MainInfo();
        info.SubSec(9.0f);
        info.SuccessOpenCar(HitCar(1, false));
        // 1 s left plus 2.6 s for a normal open plus 3.0 s early bonus gives 6.6 s.
        Assert.Equal(1.0f + 2.6f + 3.0f, info.m_Sec, 3);
        info.SuccessOpenCar(HitCar(1, true));
        // A crazy open on top would go past the cap, so the clock stops at SEC_MAX.
        Assert.Equal(MainInfo.SEC_MAX, info.m_Sec);

        float[] bonus = { 2.3f, 1.8f, 1.3f, 0.0f };
        int[] opened = { 6, 10, 15, 20 };
        for (int i = 0; i < bonus.Length; i++)
        {
            while (info.OpenCar < opened[i]) info.m_GameScore.AddOpenCar();
            // Taking 20 s empties the clock to exactly 0, so the bonus can be read alone.
            info.SubSec(20.0f);
            Assert.Equal(0.0f, info.m_Sec);
            info.SuccessOpenCar(HitCar(1, false));
            // At 10 opened cars, a normal open gives 2.6 + 1.8 = 4.4 s; from 20 on, only 2.6 s.
            Assert.Equal(2.6f + bonus[i], info.m_Sec, 3);
        }

        info.InitSec();
        info.MissCar();
        info.MissSwing();
        // From 10 s, a car let past costs 2.8 and a missed swing 1.6, leaving 5.6 s.
        Assert.Equal(10.0f - 2.8f - 1.6f, info.m_Sec, 3);
        info.AvoidBuffalo();
        Assert.Equal(10.0f - 2.8f - 1.6f + 4.0f, info.m_Sec, 3);
        info.AvoidBuffalo();
        // A second buffalo bonus would give 13.6 s, so the clock stops at SEC_MAX.
        Assert.Equal(MainInfo.SEC_MAX, info.m_Sec);
    }

    /// What RunObjCreateControl makes in a row, after the given number of opened cars: 'C' car, 'L' limousine, 'B' buffalo.
    static string Choices(int opened, int count)
    {
        UnityEngine.Random.InitState(3);
        Host.Start("Main");
        Host.Wait(0.1f);
        var cars = Object.FindObjectOfType<CarManager>();
        var control = new RunObjCreateControl(cars, Object.FindObjectOfType<AnimalManager>());
        MainInfo info = Game(opened);
        var made = new System.Text.StringBuilder();
        for (int i = 0; i < count; i++)
        {
            int limos = cars.GetComponentsInChildren<LimousineControl>().Length;
            eObjType type = control.Create(info);
            // The returned type only marks buffaloes here, so a limousine is detected by the
            // limousine count rising.
            made.Append(type == eObjType.Buffalo ? 'B' : cars.GetComponentsInChildren<LimousineControl>().Length > limos ? 'L' : 'C');
        }
        return made.ToString();
    }

    /// <summary>
    /// Splitting on the character leaves the stretches between its occurrences; the longest is the
    /// biggest gap.
    /// </summary>
    static int LongestRunWithout(string made, char c) { return made.Split(c).Max(run => run.Length); }

    [Fact]
    public void OnlyPlainCarsUntilSixAreOpened()
    {
        // With five opened cars, only plain cars come.
        Assert.Equal(new string('C', 30), Choices(5, 30));
    }

    [Fact]
    public void LimousineComesAtLeastOnceInEveryHundredAndBuffaloesEveryTwentyOne()
    {
        string made = Choices(6, 300);
        // Across 300 picks after six opens, no stretch without a limousine may be longer than 100,
        // or without a buffalo longer than 21.
        Assert.InRange(LongestRunWithout(made, 'L'), 1, 100);
        Assert.InRange(LongestRunWithout(made, 'B'), 1, 21);
    }

    [Fact]
    public void J23_PowerUpItemMakesBuffaloesRarer()
    {
        int plain = Choices(6, 300).Count(c => c == 'B');
        SaveDataManager.GetSaveData().ItemPowerUp = 1u;
        // The item is saved so the reloaded Main scene reads it.
        SaveDataManager.Save();
        string made = Choices(6, 300);
        Assert.True(made.Count(c => c == 'B') * 2 < plain);
        // With the item, buffaloes come less than half as often, with gaps of 22 to 61 picks.
        Assert.InRange(LongestRunWithout(made, 'B'), 22, 61);
    }
}
