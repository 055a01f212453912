/*
 * Exercises the title screen's buttons, back key, scene fade and banner. Each test starts from a
 * freshly booted title through the constructor, and some reboot through Boot to check that
 * settings survive. Results are read from log lines, found objects, sprite names and the save.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests : GameTest
{
    public TitleTests() { StartTitle(); }

    /// <summary>
    /// Returns the name of the sprite on the Image at the given path, which tells which sound icon
    /// is shown.
    /// </summary>
    static string Sprite(string path) { return Host.Find(path).GetComponent<Image>().sprite.name; }

    [Fact]
    public void J1_BootLoadsMasterDataAndOpensTheTitleWithItsMusic()
    {
        Assert.Equal(new[] { "scene: Boot", "scene: Title" }, Log.Where(l => l.StartsWith("scene:")));
        Assert.Contains("sound: play bgm_title volume 1", Log);
        Assert.Equal("LIMOUSI", MasterDBManager.GetCarMast(29).type);
        Assert.NotNull(Host.Find("null_RT/start"));

        // Car 2 is given car 1's wheel file name, so PreloadAll meets that name twice and Load by
        // the name must still return a resource.
        CarMast second = MasterDBManager.GetCarMast(2);
        second.fileNameWheel = MasterDBManager.GetCarMast(1).fileNameWheel;
        CarResources.PreloadAll();
        Assert.NotNull(CarResources.Load(second.fileNameWheel));
    }

    [Fact]
    public void J2_SceneChangeFadesOutLoadsThenFadesIn()
    {
        Assert.True(GameSceneManager.LoadSceneAsyncFade(GameSceneManager.GameSceneType.Title));
        // A second request made while the first fade is running is refused.
        Assert.False(GameSceneManager.LoadSceneAsyncFade(GameSceneManager.GameSceneType.Title));
        Image fade = Object.FindObjectOfType<GameFade>().GetComponentInChildren<Image>(true);
        // At 0.05 s the fade is part way and Title has loaded only once, at boot. By 0.15 s it has
        // loaded again, and by 0.35 s the fade image is hidden.
        Host.Wait(0.05f);
        Assert.True(fade.gameObject.activeSelf);
        Assert.InRange(fade.color.a, 0.2f, 0.8f);
        Assert.Single(Log, "scene: Title");
        Host.Wait(0.1f);
        Assert.Equal(2, Log.Count(l => l == "scene: Title"));
        Host.Wait(0.2f);
        Assert.False(fade.gameObject.activeSelf);
        Assert.NotNull(Host.Find("null_RT/start"));
    }

    [Theory]
    [InlineData("start")]
    [InlineData("TitleLayout/bg")]
    public void J3_StartBlocksTapsClosesTheBannerStopsMusicAndLoadsTheGame(string button)
    {
        // Both the start button and the background start the game. After that the record button is
        // refused and opens no window.
        Assert.True(Host.Click(button));
        Assert.False(Host.Click("record"));
        Assert.Null(Host.Find("UI_Record"));
        // At 0.5 s the banner is closed and its canvas order has moved from -1000 to 1000, but
        // Main is not loaded yet. By 0.7 s the title music has stopped and Main is the latest
        // scene.
        Host.Wait(0.5f);
        Assert.Null(Host.Find("RMCBanner/banner"));
        Assert.Equal(1000, Object.FindObjectOfType<MelletiaRMCCanvas>().GetComponent<Canvas>().sortingOrder);
        Assert.DoesNotContain("scene: Main", Log);
        Host.Wait(0.2f);
        Assert.Contains("sound: stop bgm_title", Log);
        Assert.Equal("scene: Main", Log.Last(l => l.StartsWith("scene:")));
    }

    [Fact]
    public void J4_SoundButtonMutesSwapsTheIconAndIsRestoredAtTheNextStart()
    {
        Assert.Equal("ui_sound_on", Sprite("Button02/icon"));
        Assert.True(Host.Click("sound"));
        Assert.Equal("ui_sound_off", Sprite("Button02/icon"));
        Assert.Equal(0.0f, SoundManager.GetVolume());

        // Rebooting through Boot reads the muted volume back from the save, so the off icon and
        // volume 0 return.
        Host.Start("Boot");
        Host.Wait(0.1f);
        Assert.Equal("ui_sound_off", Sprite("Button02/icon"));
        Assert.Equal(0.0f, SoundManager.GetVolume());
        Host.Click("sound");
        Assert.Equal("ui_sound_on", Sprite("Button02/icon"));
        Assert.Equal(1.0f, SaveDataManager.GetSaveData().volume);
    }

    [Fact]
    public void J5_TutorialOpensAndClosesByButtonOrBackKey()
    {
        Assert.Null(Host.Find("UI_Tutorial"));
        Host.Click("tutorial");
        Assert.NotNull(Host.Find("UI_Tutorial"));
        Host.Click("null/close");
        Assert.Null(Host.Find("UI_Tutorial"));
        Host.Click("tutorial");
        // The back key closes the tutorial the same way its close button does, and it must not
        // quit.
        Host.Back();
        Assert.Null(Host.Find("UI_Tutorial"));
        Assert.False(Application.QuitRequested);
    }

    [Theory]
    [InlineData("shop", "UI_Shop")]
    [InlineData("record", "UI_Record")]
    public void J6_BackQuitsOnlyWithNoWindowOpen(string button, string window)
    {
        Host.Click(button);
        // The first back press only closes the open window. The second press, with nothing open,
        // requests quit and logs it.
        Host.Back();
        Assert.False(Application.QuitRequested);
        Assert.Null(Host.Find(window));
        Host.Back();
        Assert.True(Application.QuitRequested);
        Assert.Equal("quit", Log[^1]);
    }

    [Fact]
    public void J7_RankingSignsInAndShowsTheLeaderboard()
    {
        Host.Click("ranking");
        Assert.StartsWith("leaderboard: show", Log[^1]);
    }

    [Fact]
    public void J8_ItemIconsShowOwnedItems()
    {
        Assert.Null(Host.Find("powerup_icon"));
        SaveDataManager.GetSaveData().ItemPowerUp = 1u;
        // The icon appears within 0.05 s of the save changing, without reopening the title.
        Host.Wait(0.05f);
        Assert.NotNull(Host.Find("powerup_icon"));
        Assert.Null(Host.Find("continue_icon"));
        Assert.Null(Host.Find("doubleup_icon"));
    }

    [Fact]
    public void J28_RmcBannerOpensAtStartAndItsButtonOpensTheMemberBrowser()
    {
        Assert.True(MelletiaRMCLibrary.IsInitSuccess);
        Assert.Equal(-1000, Object.FindObjectOfType<MelletiaRMCCanvas>().GetComponent<Canvas>().sortingOrder);
        Host.Click("RMCBanner/banner");
        Assert.Equal("url: memberbrowser://example_rmc", Log[^1]);
        // Pausing and then resuming the app logs a new init line from the banner library.
        Host.Pause(true);
        Host.Pause(false);
        Assert.Equal("rmc: app init 10", Log[^1]);
    }
}
