/*
 * Plays real games from the title screen through Host, in 1/60 s frames, and taps when an unopened
 * car is in the hit zone. Each test seeds Random and boots to the title before anything else.
 * StartGame must run before play, and TimeOut before any result-screen button. The helpers look up
 * MainManager, CarManager and AnimalManager again on every call, so they follow the new scene
 * after a retry or continue. Assertions cover game state (time, score, combo, save data) and the
 * lines the engine printed into Log, such as sound, scene, ad and leaderboard lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// Games played from the title through the Main scene, with taps timed by where the cars are.
public class GameTests : GameTest
{
    public GameTests()
    {
        // Seeding before the title boots makes every random choice from boot onward repeat on each
        // run, so the taps timed below meet the same cars every time.
        UnityEngine.Random.InitState(7);
        StartTitle();
    }

    /// <summary>
    /// Looked up on every access, so after a scene reload the new manager and its MainInfo are
    /// used.
    /// </summary>
    static MainManager Manager { get { return Object.FindObjectOfType<MainManager>(); } }
    static MainInfo Info { get { return Manager.GetMainInfo(); } }
    static void Frame() { Host.Wait(1 / 60f); }

    static bool Until(Func<bool> done, float seconds = 30)
    {
        // Runs at most seconds × 60 frames (1800 by default) and stops early once done. The final
        // call is returned, so a condition first met on the last frame still counts.
        for (int i = 0; i < seconds * 60 && !done(); i++) Frame();
        return done();
    }

    /// <summary>
    /// Opened cars are left out, so a car drops out of this list as soon as a tap opens it.
    /// </summary>
    static List<CarControl> Cars() { return Host.Find("CarManager").GetComponentsInChildren<CarControl>().Where(c => !c.GetOpen()).ToList(); }
    /// The buffalo still to reach the player, if any.
    static AnimalControl Buffalo() { return Host.Find("AnimalManager").GetComponentsInChildren<AnimalControl>().FirstOrDefault(a => a.transform.position.x > 0.0f); }
    /// <summary>
    /// Uses the same Collision(0.0f) test that OpenNextCar uses to pick its target. Buffaloes are
    /// never checked, so they never cause a tap.
    /// </summary>
    static bool InZone() { return Cars().Any(c => c.Collision(0.0f)); }
    static bool ResultShown() { return Host.Find("UI_Result") != null; }

    /// Taps start on the title and runs until the start animation is over.
    static void StartGame()
    {
        Host.Click("start");
        // Play has begun once the timer UI exists and the start animation's UI is gone.
        Assert.True(Until(() => Host.Find("UI_Timer") != null && Host.Find("UI_Start") == null));
    }

    /// Opens the next car that reaches the hit zone.
    static CarControl OpenNextCar()
    {
        // The car is picked before the tap, because once opened it no longer appears in Cars().
        Assert.True(Until(InZone));
        CarControl car = Cars().First(c => c.Collision(0.0f));
        Host.Tap();
        return car;
    }

    /// Opens every car that comes and lets buffaloes pass until done.
    static void PlayUntil(Func<bool> done)
    {
        // Allows 120 s (7200 frames). Every frame with a car in the zone gets a tap.
        Assert.True(Until(() => { if (InZone()) Host.Tap(); return done(); }, 120));
    }

    [Fact]
    public void J16_StartMovesTheCameraInThenPlays()
    {
        Host.Click("start");
        Assert.True(Until(() => Host.Find("UI_Start") != null));
        Frame();
        // One frame into the intro, the camera is still moving in from the right.
        Assert.InRange(Camera.main.transform.position.x, 0.5f, 2.0f);
        Assert.Equal(1.0f, Host.Find("TimerLayout/null/gauge").transform.localScale.x);
        // Within 1.1 s the start layout's animator must reach its "start" state. Within 3 s more
        // the intro UI is gone and the camera rests at x 0.
        Assert.True(Until(() => Host.Find("StartLayout").GetComponent<Animator>().state == "start", 1.1f));
        Assert.True(Until(() => Host.Find("UI_Start") == null, 3));
        Assert.Equal(0.0f, Camera.main.transform.position.x, 3);
        Host.Wait(0.5f);
        // The clock is full during the intro. Half a second of play should leave 9.0 to 9.9 s, so
        // the countdown only starts once the start animation ends.
        Assert.InRange(Info.m_Sec, 9.0f, 9.9f);
        Assert.Equal(Info.GetSecRate(), Host.Find("TimerLayout/null/gauge").transform.localScale.x, 3);
    }

    [Fact]
    public void J17_TappingACarInTheZoneOpensItWithScoreTimeAndCombo()
    {
        StartGame();
        // Taking 8 s off leaves room below the cap, so the whole time bonus shows in the sum
        // checked below.
        Info.SubSec(8.0f);
        Assert.True(Until(InZone));
        float sec = Info.m_Sec;
        CarControl car = OpenNextCar();
        Assert.True(car.GetOpen());
        // A normal open scores 10 and a crazy one 100.
        uint first = car.GetCrazyOpen() ? 100u : 10u;
        Assert.Equal(first, Info.Score);
        Assert.Equal(1u, Info.ComboCont);
        // Expected time is the value read before the tap, less the one 1/60 s frame the tap runs.
        // Add 2.6 s for a normal open or 3.9 s for a crazy one, plus 3.0 s while few cars are
        // open. With 2.0 s read and a normal open: 2.0 − 0.017 + 2.6 + 3.0 = 7.583.
        Assert.Equal(sec - 1 / 60f + (car.GetCrazyOpen() ? 3.9f : 2.6f) + 3.0f, Info.m_Sec, 3);
        Assert.Contains(car.GetCrazyOpen() ? "sound: play se_kansei_crazy volume 1" : "sound: play se_kansei_suc volume 1", Log);
        Assert.NotNull(Host.Find("ui06_balloon00/balloon_image"));
        // The score text uses thousands separators, so 1234 shows as "1,234".
        Assert.Equal(Info.Score.ToString("#,0"), TextAt("ScoreLayout/null/Text"));
        Frame();
        // The combo counter's text is only updated on the next frame.
        Assert.Equal("1", TextAt("UI_Combo/null/Text"));
        Assert.Contains(car.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("driver_"));

        for (int i = 0; i < 5; i++) OpenNextCar();
        Assert.Equal(6u, Info.ComboCont);
        Assert.Equal(4, Host.Find("Gallery").transform.childCount);
    }

    [Fact]
    public void J18_MissesCostTimeResetTheComboAndShowOnTheTimer()
    {
        StartGame();
        OpenNextCar();
        float sec = Info.m_Sec;
        Host.Tap();
        // The tap right after an open hits no car, so it counts as a missed swing: 1.6 s off, plus
        // the frame it runs.
        Assert.Equal(sec - 1.6f - 1 / 60f, Info.m_Sec, 3);
        Assert.Equal(0u, Info.ComboCont);

        Assert.True(Until(() => Cars().Count > 0));
        CarControl car = Cars()[0];
        // The expected values below take the clock as starting from 10 s after this top-up.
        Info.AddSec(10.0f);
        int frames = 0;
        // Waits until the clock falls more than a second below the plain countdown. That happens
        // when a car gets past unopened.
        Assert.True(Until(() => { frames++; return Info.m_Sec < 10.0f - frames / 60f - 1.0f; }, 5));
        Assert.False(car.GetOpen());
        // A car let past costs 2.8 s. After 200 frames: 10 − 3.333 − 2.8 = 3.867, checked to one
        // decimal.
        Assert.Equal(10.0f - frames / 60f - 2.8f, Info.m_Sec, 1);
        Frame();
        Assert.Equal(Info.GetSecRate(), Host.Find("TimerLayout/null/gauge").transform.localScale.x, 3);
    }

    /// Ends the game by time-out and runs until the result's finish animation is over.
    static void TimeOut()
    {
        // Empties the clock. With no continue coin the result screen must follow within a second,
        // and 1.2 s more lets its finish animation end.
        Info.SubSec(10.0f);
        Assert.True(Until(ResultShown, 1));
        Host.Wait(1.2f);
    }

    [Fact]
    public void J19_BuffaloLetPastAddsTimeAndComboTappedEndsTheGame()
    {
        StartGame();
        PlayUntil(() => Buffalo() != null);
        // Making room below the cap lets the full 4 s bonus for a buffalo let past show.
        Info.SubSec(5.0f);
        float sec = Info.m_Sec;
        uint combo = Info.ComboCont;
        int frames = 0;
        Assert.True(Until(() => { frames++; return Info.ComboCont == combo + 1; }, 5));
        // The combo rising by one marks the buffalo getting past. Time is the value read, less the
        // frames waited, plus 4 s.
        Assert.Equal(sec - frames / 60f + 4.0f, Info.m_Sec, 1);

        // Keeps opening cars until a buffalo is closer than x 2.5, then swings at it. Swinging at
        // a buffalo ends the game with finish cause 1 and the crash animation.
        PlayUntil(() => Buffalo() != null && Buffalo().transform.position.x < 2.5f);
        Host.Tap();
        Assert.True(Info.IsMiss);
        Assert.Equal(1, Info.FinishCause);
        Assert.Equal("crash", Host.Find("man_ono_model").GetComponent<Animator>().state);
        Assert.Contains("sound: play se_swing_buff volume 1", Log);
        Host.Wait(1.4f);
        // 1.4 s later the camera has moved far left and the result shows the buffalo image.
        Assert.True(Camera.main.transform.position.x < -6.0f);
        Assert.Equal("result_buffalo", Host.Find("ResultBuffalo/null/Image").GetComponent<UnityEngine.UI.Image>().sprite.name);

        var animals = Host.Find("AnimalManager");
        // Makes twenty more animals directly. The last twenty children are the new ones, and both
        // buffalo types must be among them.
        for (int i = 0; i < 20; i++) animals.GetComponent<AnimalManager>().CreateCar(60.0f, 10000u);
        var types = animals.GetComponentsInChildren<AnimalControl>().TakeLast(20).Select(a => a.AnimalType).ToList();
        Assert.Contains(AnimalControl.eAnimalType.Buffalo, types);
        Assert.Contains(AnimalControl.eAnimalType.Buffalo_red, types);
    }

    [Fact]
    public void J20_LimousineStartsCutModeScoresOnEachTapAndLosesItsRoofs()
    {
        StartGame();
        var manager = Host.Find("CarManager").GetComponent<CarManager>();
        manager.CreateLimousineCar(30.0f, 9999u, 9999u);
        LimousineControl limo = Host.Find("CarManager").GetComponentInChildren<LimousineControl>();
        // A limousine runs at 0.4 of the base speed from CarManager.CalcSpeed(0.0f).
        Assert.Equal(CarManager.CalcSpeed(0.0f) * 0.4f, limo.GetCurrentSpeed(), 3);
        // Waits for a non-crazy hit spot, so the first tap scores the plain limousine value of
        // 100.
        Assert.True(Until(() => limo.Collision(0.0f) && !limo.HitCrazy(0.0f)));
        Host.Tap();
        Assert.Equal(100u, Info.Score);
        Assert.Equal("atk", Host.Find("man_ono_model").GetComponent<Animator>().state);
        Host.Tap();
        Host.Tap();
        // Every tap on the limousine scores, rising with the combo as normal cars do but ten times
        // larger: 100, 130, 160.
        Assert.Equal(100u + 130u + 160u, Info.Score);
        // After the hits, ten roof parts become loose rigid bodies and the driver appears.
        Assert.True(Until(() => Host.Find("CarManager").GetComponentsInChildren<Rigidbody>().Count(r => r.name.StartsWith("car29_parts_")) == 10, 5));
        Assert.True(Until(() => limo.GetComponentsInChildren<Transform>().Any(t => t.name == "Driver"), 5));
        Assert.True(Until(() => !InZone()));
        // Once the limousine has left the zone, a tap is a miss and resets the combo.
        Host.Tap();
        Assert.Equal(0u, Info.ComboCont);
    }

    [Fact]
    public void J21_J22_GameEndOffersTheContinueCoinAndContinueStartsAgain()
    {
        SaveDataManager.GetSaveData().ItemContinueCoin = 1u;
        StartGame();
        GameObject firstChar = Host.Find("Char");
        Info.SubSec(10.0f);
        // With a coin in stock, the continue window replaces the result screen.
        Assert.True(Until(() => Host.Find("UI_Continue") != null, 1));
        Assert.False(ResultShown());
        // Accepting spends the coin and restarts. The old Char object is destroyed, a new one is
        // made, the clock is full and the start intro plays again.
        Host.Click("null/ok");
        Assert.Null(Host.Find("UI_Continue"));
        Assert.Equal(0u, SaveDataManager.GetSaveData().ItemContinueCoin);
        Assert.NotNull(Host.Find("UI_Start"));
        Assert.True(firstChar == null);
        Assert.NotNull(Host.Find("Char"));
        Assert.True(Info.m_Sec > 9.9f);
        // Destroying the save manager makes the next GetSaveData come from a new one, where the
        // coin count must still be 0.
        Object.DestroyImmediate(SaveDataManager.GetInstance().gameObject);
        Assert.Equal(0u, SaveDataManager.GetSaveData().ItemContinueCoin);

        // With no coin left, the second time-out goes straight to the result screen.
        Assert.True(Until(() => Host.Find("UI_Start") == null));
        Info.SubSec(10.0f);
        Host.Wait(0.1f);
        Assert.True(ResultShown());
    }

    [Fact]
    public void J22_NoGoesToTheResult()
    {
        SaveDataManager.GetSaveData().ItemContinueCoin = 1u;
        StartGame();
        Info.SubSec(10.0f);
        Assert.True(Until(() => Host.Find("UI_Continue") != null, 1));
        Host.Click("null/no");
        Host.Wait(0.1f);
        Assert.True(ResultShown());
        // Refusing the continue goes to the result screen and keeps the coin.
        Assert.Equal(1u, SaveDataManager.GetSaveData().ItemContinueCoin);
    }

    [Fact]
    public void J23_J24_ResultCountsRecordsTipsAndUsesTheItems()
    {
        SaveData save = SaveDataManager.GetSaveData();
        save.PlayerTip = 100u;
        save.ItemDoubleTip = 1u;
        save.ItemPowerUp = 1u;
        StartGame();
        // Three opened cars give a play with known car totals to check on the result screen.
        PlayUntil(() => Info.OpenCar >= 3);
        uint score = Info.Score;
        TimeOut();
        Assert.Equal(1, save.playCount);
        Assert.Equal(score, save.totalScore);
        Assert.Equal(3u, save.TotalOpenCar);
        // The per-car counts over car ids 1 to 29 add up to the three cars opened.
        Assert.Equal(3u, Enumerable.Range(1, 29).Aggregate(0u, (n, id) => n + save.GetCarCount(id)));
        Assert.True(save.GetAchievement(1));
        Assert.Equal(score.ToString("#,0"), TextAt("null/window/Text"));
        Assert.NotNull(Host.Find("null/window/new"));
        Assert.Equal("3", TextAt("null/window/car/Text_num"));
        Assert.NotNull(Host.Find("null/window/car/new"));
        Host.Wait(1.0f);
        // A second later the tip shows the starting 100 plus twice the score, doubled by the
        // DoubleTip item. Both items are used up.
        Assert.Equal((100 + 2 * score).ToString(), TextAt("null/coin/Text_num"));
        Assert.Equal(0u, save.ItemDoubleTip);
        Assert.Equal(0u, save.ItemPowerUp);
        Assert.Contains("leaderboard: report " + score + " to YOUR_LEADERBOARD_ID", Log);
        Assert.Contains("sound: play bgm_result volume 1", Log);
        Assert.Null(Host.Find("ResultBuffalo/null/Image"));
        // The tip must survive replacing the save manager, as the coin does in J21.
        Object.DestroyImmediate(SaveDataManager.GetInstance().gameObject);
        Assert.Equal(100 + 2 * score, SaveDataManager.GetSaveData().PlayerTip);
    }

    [Fact]
    public void J25_ResultButtonsOpenWindowsRetryAndGoBack()
    {
        StartGame();
        TimeOut();
        Host.Click("bottom/record");
        Assert.NotNull(Host.Find("UI_Record"));
        Host.Back();
        Host.Click("bottom/shop");
        Assert.NotNull(Host.Find("UI_Shop"));
        Host.Back();
        Host.Click("bottom/retry");
        // Retry loads Main again, so "scene: Main" shows up a second time in the log.
        Assert.True(Until(() => Log.Count(l => l == "scene: Main") == 2, 2));
        StartGame();
        TimeOut();
        Host.Click("bottom/back");
        // Back is done once the latest Title scene line comes after the latest Main one.
        Assert.True(Until(() => Log.LastIndexOf("scene: Title") > Log.LastIndexOf("scene: Main"), 2));
    }

    [Fact]
    public void J26_EveryThirdPlayTheAdButtonGivesAnItemAndOpensTheShop()
    {
        // The play about to be made is the third, the only kind that offers the ad button.
        SaveDataManager.GetSaveData().playCount = 2;
        StartGame();
        TimeOut();
        Host.Click("Button04/ads");
        Assert.Contains("ad: shown default", Log);
        SaveData save = SaveDataManager.GetSaveData();
        // The ad gives exactly one of the three items, resets playAdvertisement to 0 and opens the
        // shop. The button is gone afterwards.
        Assert.Equal(1u, save.ItemContinueCoin + save.ItemPowerUp + save.ItemDoubleTip);
        Assert.Equal(0, save.playAdvertisement);
        Assert.NotNull(Host.Find("UI_Shop"));
        Assert.Null(Host.Find("Button04/ads"));
    }

    [Fact]
    public void J26_NoAdButtonOnOtherPlays()
    {
        StartGame();
        TimeOut();
        Assert.Null(Host.Find("Button04/ads"));
    }

    [Fact]
    public void J27_RmcSubmitReportsTheScoreAndItsWindowClosesOrOpensTheBrowser()
    {
        StartGame();
        TimeOut();
        Host.Click("RMCSubmit/RMCSubmitLayout/submit");
        // Nothing was opened this play, so 0 is the score submitted.
        Assert.Contains("rmc: score 0 registered", Log);
        Assert.Equal("Your score was registered", TextAt("msgwindow/null/window/Text"));
        Host.Click("window/Button00");
        // The first window button opens the member browser; that must be the very last log line.
        Assert.Equal("url: memberbrowser://example_rmc", Log[^1]);
        Host.Click("window/Button01");
        // Closing after a successful submit shows an ad. Within 0.6 s the window and the submit
        // button are gone.
        Assert.Contains("ad: shown default", Log);
        Host.Wait(0.6f);
        Assert.Null(Host.Find("msgwindow"));
        Assert.Null(Host.Find("RMCSubmit/RMCSubmitLayout/submit"));
    }

    [Fact]
    public void J27_RefusedScoreSaysSoClosesWithoutAnAdAndKeepsTheSubmitButton()
    {
        StartGame();
        TimeOut();
        // Running init() again on the score service makes the next submit be refused.
        RMCManager.getInstance().init();
        Host.Click("RMCSubmit/RMCSubmitLayout/submit");
        Assert.Contains("rmc: score refused", Log);
        Assert.Equal("Your score could not be registered", TextAt("msgwindow/null/window/Text"));
        Host.Click("window/Button01");
        Host.Wait(0.6f);
        Assert.Null(Host.Find("msgwindow"));
        Assert.DoesNotContain("ad: shown default", Log);
        Assert.NotNull(Host.Find("RMCSubmit/RMCSubmitLayout/submit"));
        // A refused submit can be tried again. After the second is closed, the third leaves its
        // message window open.
        Host.Click("RMCSubmit/RMCSubmitLayout/submit");
        Host.Click("window/Button01");
        Host.Click("RMCSubmit/RMCSubmitLayout/submit");
        Host.Wait(0.6f);
        Assert.NotNull(Host.Find("msgwindow"));
    }
}
