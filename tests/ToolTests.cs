/*
 * Starts each tool scene on its own, drives it by clicks, a tap or direct field changes, and
 * checks the car objects, labels and positions that result.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// The tool scenes, each started alone by name.
public class ToolTests : GameTest
{
    [Fact]
    public void J31_CarViewerCreatesTheCarAndShowsTheDistanceToTheTarget()
    {
        Host.Start("CarViewer");
        Host.Wait(0.1f);
        Assert.True(Host.Click("create"));
        Assert.NotNull(Host.Find("CarViewerMain/car01_body"));
        Assert.Equal("150 cm", TextAt("Canvas/Text"));

        // An ID with no car leaves car01 in place and the distance text unchanged.
        Object.FindObjectOfType<CarViewerMain>().carID = 99;
        Host.Click("create");
        Assert.NotNull(Host.Find("CarViewerMain/car01_body"));
        Host.Wait(0.1f);
        Assert.Equal("150 cm", TextAt("Canvas/Text"));

        Object.FindObjectOfType<CarViewerMain>().carID = 13;
        // With car 13 chosen and the target moved to x = -0.5, create swaps the body and the
        // signed distance reads -50 cm.
        Host.Find("CarViewerMain/Target").transform.position = new Vector3(-0.5f, 0, 0);
        Host.Click("create");
        Host.Wait(0.1f);
        Assert.Null(Host.Find("CarViewerMain/car01_body"));
        Assert.NotNull(Host.Find("CarViewerMain/car13_body"));
        Assert.Equal("-50 cm", TextAt("Canvas/Text"));
    }

    [Fact]
    public void J32_CarViewer2PicksAListAndAModelThenCreatesIt()
    {
        Host.Start("CarViewer2");
        Host.Wait(0.1f);
        Assert.Equal("Create 1-1", TextAt("create/Text"));
        // Type 3 offers three colours, so color04 is absent, and picking color02 labels the button
        // 3-2.
        Host.Click("type03");
        Assert.NotNull(Host.Find("color03"));
        Assert.Null(Host.Find("color04"));
        Host.Click("color02");
        Assert.Equal("Create 3-2", TextAt("create/Text"));
        Host.Click("create");
        Assert.NotNull(Host.Find("car08_body(Clone)"));
        Host.Click("type10");
        Assert.NotNull(Host.Find("color04"));
        // Creating another model removes the previous clone first.
        Host.Click("create");
        Assert.Null(Host.Find("car08_body(Clone)"));
        Assert.NotNull(Host.Find("car28_body(Clone)"));
    }

    [Fact]
    public void J33_MovieCarsDriveAcrossOneAfterAnotherAndTheBuffaloRuns()
    {
        Host.Start("Movie");
        Host.Wait(0.1f);
        float buffalo = Host.Find("Buffalo").transform.position.x;
        Assert.Null(Host.Find("MovieCar"));
        // Nothing drives before the tap. Half a second later one car runs, and after another half
        // second cars 1 and 4 run, more than 6 units apart.
        Host.Tap();
        Host.Wait(0.5f);
        Assert.Single(Host.Find("MovieController").GetComponentsInChildren<MovieCarController>());
        Host.Wait(0.5f);
        var running = Host.Find("MovieController").GetComponentsInChildren<MovieCarController>();
        Assert.Equal(new[] { 1, 4 }, running.Select(c => c.CarID));
        Assert.True(running[0].transform.position.x < running[1].transform.position.x - 6.0f);
        // The buffalo's new x must equal its start minus the given amount, compared to one decimal
        // place.
        Assert.Equal(buffalo - 16.666668f * (1.0f + 1 / 60f), Host.Find("Buffalo").transform.position.x, 1);
    }
}
