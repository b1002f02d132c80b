using System;
using Steamworks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine, no saved data and a fixed random seed, builds its scene
/// through the host and drives it with the host's commands. A script that throws fails the test.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
        if (SteamClient.IsValid)
        {
            SteamUserStats.ResetAll(true);
            SteamUserStats.StoreStats();
        }
        UnityEngine.Random.InitState(7);
    }

    public void Dispose()
    {
        Assert.Equal(0, EngineHost.ExceptionCount);
    }

    /// <summary>
    /// Ends this run of the game, keeping saved data and Steam; its scripts must not have thrown.
    /// </summary>
    protected static void Relaunch()
    {
        Assert.Equal(0, EngineHost.ExceptionCount);
        EngineHost.Reset();
    }

    protected static void Start(int scene, string commands = "")
    {
        Program.Start(scene);
        Run(commands);
    }

    protected static void Run(string commands)
    {
        foreach (string line in commands.Split('\n'))
        {
            Assert.Equal("", Program.Run(line));
        }
    }

    protected static GameObject Find(string name)
    {
        return Scenes.Find(name);
    }

    protected static bool Shown(string name)
    {
        GameObject go = Find(name);
        return go != null && go.activeInHierarchy;
    }
}
