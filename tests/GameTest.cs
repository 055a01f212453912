using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// Each test starts on a fresh save folder with the engine's printing collected in Log.
public abstract class GameTest : IDisposable
{
    protected readonly List<string> Log = new List<string>();
    protected readonly string SaveDir = Path.Combine(Path.GetTempPath(), "opencar-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(SaveDir);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", SaveDir);
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        Host.Output = Log.Add;
        Host.Start(null);
    }

    /// A game in which the given number of cars of id 1 were opened, then a swing missed.
    protected static MainInfo Game(int cars)
    {
        CarResources.PreloadAll();
        var info = new MainInfo();
        for (int i = 0; i < cars; i++)
        {
            CarControl car = new GameObject("car").AddComponent<CarControl>();
            car.Create(1, 0.0f);
            info.SuccessOpenCar(car);
            info.AddCarCount(1);
        }
        info.MissSwing();
        return info;
    }

    /// Boots the game and runs until the title is up.
    protected static void StartTitle()
    {
        Host.Start("Boot");
        Host.Wait(0.1f);
    }

    protected static string TextAt(string path) { return Host.Find(path).GetComponent<UnityEngine.UI.Text>().text; }

    public void Dispose()
    {
        Host.Start(null);
        Directory.Delete(SaveDir, true);
    }
}
