using System.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using StarlaneHost;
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

    /// <summary>Without a scene: a GameController whose tutorial stands at the given step (saving and achievements read it).</summary>
    protected static FTUEController Tutorial(FTUEState state)
    {
        var game = new GameObject("GameController").AddComponent<GameController>();
        var ftue = game.gameObject.AddComponent<FTUEController>();
        SceneKit.Set(ftue, "currentState", state);
        SceneKit.Set(game, "ftueController", ftue);
        return ftue;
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

    /// <summary>START (or RESUME) on the title, then the tutorial's pages closed.</summary>
    protected void EnterAndCloseWelcome()
    {
        Device.Tap("StartButton");
        Device.Wait(3);
        while (Device.Find("FTUEView") != null) Device.Tap("FTUEView/Content/ContinueButton");
        Device.Wait(1);
    }

    protected static string Messages() { return string.Join("|", UnityEngine.Object.FindObjectsOfType<UIMessage>().Select(m => m.GetComponent<UnityEngine.UI.Text>().text)); }
}
