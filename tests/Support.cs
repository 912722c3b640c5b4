using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts a fresh engine with its own save file and collects the log.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> Log = new List<string>();
    readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
        Engine.Reset();
        Engine.Output = line => Log.Add(line);
    }

    public void Dispose()
    {
        Engine.Output = Console.WriteLine;
        File.Delete(prefsFile);
    }
}

public abstract class HostTest : GameTest
{
    protected StarlaneHost.Device Device;

    protected HostTest() { Device = StarlaneHost.Device.Boot(); }

    /// <summary>Closes the app and opens it again on the same save file.</summary>
    protected void Restart()
    {
        Engine.Reset();
        Device = StarlaneHost.Device.Boot();
    }

    protected string Screen() { return Device.Screen(); }
}
