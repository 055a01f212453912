/*
 * Calls helpers that have no screen of their own directly, without loading a scene. These cover
 * pausing 2D bodies, fitting the camera viewport, building a UI holder from a layout, the strict
 * range check, and the top-ten score ranking. Each test sets up only the objects and save values
 * its helper reads.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The jobs with no screen of their own, called as their callers do.
public class PublicCallTests : GameTest
{
    [Fact]
    public void J34_PauseSavesAndStopsBodiesResumeRestoresThem()
    {
        Rigidbody2D moving = new GameObject("a").AddComponent<Rigidbody2D>();
        Rigidbody2D still = new GameObject("b").AddComponent<Rigidbody2D>();
        moving.velocity = new Vector2(1, 2);
        moving.angularVelocity = 3;
        still.isKinematic = true;
        // A null entry in the list is accepted. The already kinematic body is included to check it
        // stays that way.
        var pause = new Rigidbody2DPause(new[] { moving, null, still });

        pause.Pause();
        Assert.True(moving.isKinematic);
        moving.velocity = Vector2.zero;
        moving.angularVelocity = 0;
        // A second Pause while paused must not overwrite the saved motion with the zeroed values,
        // since Resume restores 2 and 3.
        pause.Pause();
        pause.Resume();
        Assert.Equal(2.0f, moving.velocity.y);
        Assert.Equal(3.0f, moving.angularVelocity);
        Assert.False(moving.isKinematic);
        // A body that was kinematic before pausing stays kinematic after resuming.
        Assert.True(still.isKinematic);
    }

    /// <summary>
    /// The viewport keeps a 16:9 aspect. 1280×960 (4:3) uses 0.75 of the height, centred at y
    /// 0.125. 2400×1080 uses 0.8 of the width, centred at x 0.1.
    /// </summary>
    [Theory]
    [InlineData(960, 540, 0.0f, 0.0f, 1.0f, 1.0f)]
    [InlineData(1280, 960, 0.0f, 0.125f, 1.0f, 0.75f)]
    [InlineData(2400, 1080, 0.1f, 0.0f, 0.8f, 1.0f)]
    public void J35_CameraKeepsTheAspectOf960x540(int w, int h, float x, float y, float width, float height)
    {
        var cam = new GameObject("cam") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        // The resolution is put back before the check, so the rect must be set when the component
        // is added.
        Screen.SetResolution(w, h, true);
        cam.AddComponent<CameraControl>();
        Screen.SetResolution(960, 540, true);
        Rect rect = Camera.main.rect;
        Assert.Equal(new[] { x, y, width, height }, new[] { rect.x, rect.y, rect.width, rect.height }.Select(v => (float)System.Math.Round(v, 3)));
    }

    [Fact]
    public void J36_SetupRecordsTextAndButtonPathsKeepingEarlierValues()
    {
        var layout = new GameObject("Layout");
        var nul = new GameObject("null");
        nul.transform.SetParent(layout.transform);
        var ok = new GameObject("ok");
        ok.transform.SetParent(nul.transform);
        ok.AddComponent<Button>();
        new GameObject("Text").AddComponent<Text>().transform.SetParent(ok.transform);
        new GameObject("title").AddComponent<Text>().transform.SetParent(layout.transform);
        new GameObject("help").AddComponent<Button>().transform.SetParent(layout.transform);

        var holder = new GameObject("holder");
        holder.SetActive(false);
        UISetupObject setup = holder.AddComponent<UISetupObject>();
        setup.prefUI = layout;
        holder.AddComponent<UISetupElementButton>().pathValue = new List<UISetupPathValue>
        {
            new UISetupPathValue { path = "null/ok", value = "yes", enable = true },
            new UISetupPathValue { path = "gone", value = "old", enable = true },
            new UISetupPathValue { path = "help", value = "info", enable = false },
        };
        // Setup names the holder "UI_" plus the layout name and stretches its RectTransform over
        // the parent.
        setup.Setup();

        Assert.Equal("UI_Layout", holder.name);
        Assert.Equal(Vector2.one, holder.GetComponent<RectTransform>().anchorMax);
        var buttons = holder.GetComponent<UISetupElementButton>().pathValue;
        // A button entry whose path no longer exists ("gone") is dropped. Existing entries keep
        // their value and enable flag, even a false one.
        Assert.Equal(new[] { "null/ok=yes=True", "help=info=False" }, buttons.Select(p => p.path + "=" + p.value + "=" + p.enable));
        var texts = holder.GetComponent<UISetupElementText>().pathValue;
        // Every Text in the layout is recorded by its path relative to the layout, with the value
        // COMMON_DUMMY.
        Assert.Equal(new[] { "null/ok/Text", "title" }, texts.Select(p => p.path));
        Assert.All(texts, p => Assert.Equal("COMMON_DUMMY", p.value));

        GameObject ui = Object.Instantiate(holder);
        ui.SetActive(true);
        var clicked = new List<string>();
        ui.GetComponent<UISetupObject>().SetOnClickButton(clicked.Add);
        // Clicking the instance's button passes the recorded value "yes" to the callback.
        Assert.True(Host.Click("UI_Layout(Clone)/Layout/null/ok"));
        Assert.Equal(new[] { "yes" }, clicked);
        // The title's COMMON_DUMMY value is looked up as local text and shows as "Dummy".
        Assert.Equal("Dummy", ui.GetComponent<UISetupObject>().Find("title").GetComponent<Text>().text);
    }

    [Fact]
    public void J37_CollisionIsStrictlyInsideAndPlayerInfoHoldsTheTopTen()
    {
        var range = new CollisionInfo(1.0f, -1.0f);
        var point = new CollisionInfo(0.0f, 0.0f);
        point.Update(0.5f, 0.0f);
        // A point counts only strictly between the range's two ends, so 0.5 is inside while 1.0
        // and -1.0 on the ends are not.
        Assert.True(CollisionChecker.Check(point, range));
        point.Update(1.0f, 0.0f);
        Assert.False(CollisionChecker.Check(point, range));
        point.Update(-1.0f, 0.0f);
        Assert.False(CollisionChecker.Check(point, range));

        SaveData save = SaveDataManager.GetSaveData();
        for (uint s = 1; s <= 11; s++) save.SetScore(s * 100);
        // Eleven scores from 100 to 1100 leave the top ten, 1100 down to 200, in descending order;
        // 100 drops out.
        Assert.Equal(Enumerable.Range(2, 10).Reverse().Select(s => (uint)s * 100), new PlayerInfo().m_ScoreRankingInfo.m_Score);
    }
}
