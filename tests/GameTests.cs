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
        UnityEngine.Random.InitState(7);
        StartTitle();
    }

    static MainManager Manager { get { return Object.FindObjectOfType<MainManager>(); } }
    static MainInfo Info { get { return Manager.GetMainInfo(); } }
    static void Frame() { Host.Wait(1 / 60f); }

    static bool Until(Func<bool> done, float seconds = 30)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++) Frame();
        return done();
    }

    static List<CarControl> Cars() { return Host.Find("CarManager").GetComponentsInChildren<CarControl>().Where(c => !c.GetOpen()).ToList(); }
    static AnimalControl Buffalo() { return Host.Find("AnimalManager").GetComponentInChildren<AnimalControl>(); }
    static bool InZone() { return Cars().Any(c => c.Collision(0.0f)); }
    static bool ResultShown() { return Host.Find("UI_Result") != null; }

    /// Taps start on the title and runs until the start animation is over.
    static void StartGame()
    {
        Host.Click("start");
        Assert.True(Until(() => Host.Find("UI_Timer") != null && Host.Find("UI_Start") == null));
    }

    /// Opens the next car that reaches the hit zone.
    static CarControl OpenNextCar()
    {
        Assert.True(Until(InZone));
        CarControl car = Cars().First(c => c.Collision(0.0f));
        Host.Tap();
        return car;
    }

    /// Opens every car that comes and lets buffaloes pass until done.
    static void PlayUntil(Func<bool> done)
    {
        Assert.True(Until(() => { if (InZone()) Host.Tap(); return done(); }, 120));
    }

    [Fact]
    public void J16_StartMovesTheCameraInThenPlays()
    {
        Host.Click("start");
        Assert.True(Until(() => Host.Find("UI_Start") != null));
        Frame();
        Assert.InRange(Camera.main.transform.position.x, 0.5f, 2.0f);
        Assert.Equal(1.0f, Host.Find("TimerLayout/null/gauge").transform.localScale.x);
        Assert.True(Until(() => Host.Find("StartLayout").GetComponent<Animator>().state == "start", 1.1f));
        Assert.True(Until(() => Host.Find("UI_Start") == null, 3));
        Assert.Equal(0.0f, Camera.main.transform.position.x, 3);
        Host.Wait(0.5f);
        Assert.InRange(Info.m_Sec, 9.0f, 9.9f);
        Assert.Equal(Info.GetSecRate(), Host.Find("TimerLayout/null/gauge").transform.localScale.x, 3);
    }

    [Fact]
    public void J17_TappingACarInTheZoneOpensItWithScoreTimeAndCombo()
    {
        StartGame();
        Info.SubSec(8.0f);
        Assert.True(Until(InZone));
        float sec = Info.m_Sec;
        CarControl car = OpenNextCar();
        Assert.True(car.GetOpen());
        uint first = car.GetCrazyOpen() ? 100u : 10u;
        Assert.Equal(first, Info.Score);
        Assert.Equal(1u, Info.ComboCont);
        Assert.Equal(sec - 1 / 60f + (car.GetCrazyOpen() ? 3.9f : 2.6f) + 3.0f, Info.m_Sec, 3);
        Assert.Contains(car.GetCrazyOpen() ? "sound: play se_kansei_crazy volume 1" : "sound: play se_kansei_suc volume 1", Log);
        Assert.NotNull(Host.Find("ui06_balloon00/balloon_image"));
        Assert.Equal(Info.Score.ToString("#,0"), TextAt("ScoreLayout/null/Text"));
        Frame();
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
        Assert.Equal(sec - 1.6f - 1 / 60f, Info.m_Sec, 3);
        Assert.Equal(0u, Info.ComboCont);

        Assert.True(Until(() => Cars().Count > 0));
        CarControl car = Cars()[0];
        Info.AddSec(10.0f);
        int frames = 0;
        Assert.True(Until(() => { frames++; return Info.m_Sec < 10.0f - frames / 60f - 1.0f; }, 5));
        Assert.False(car.GetOpen());
        Assert.Equal(10.0f - frames / 60f - 2.8f, Info.m_Sec, 1);
        Frame();
        Assert.Equal(Info.GetSecRate(), Host.Find("TimerLayout/null/gauge").transform.localScale.x, 3);
    }
}
