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

    public void Dispose()
    {
        Host.Start(null);
        Directory.Delete(SaveDir, true);
    }
}
