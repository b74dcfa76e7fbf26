using System;
using System.IO;
using UnityEngine;
using Xunit;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

// The stand-in engine is one world for the whole process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as example/ does, each time with its own save folder and a fixed seed.</summary>
public static class Play
{
    public static StringWriter Printed;

    /// <summary>A launch whose saved progress holds the given keys first.</summary>
    public static Game Launch(params (string key, int value)[] saved)
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = folder;
        foreach (var pair in saved) PlayerPrefs.SetInt(pair.key, pair.value);
        PlayerPrefs.Flush();
        return Relaunch(folder);
    }

    /// <summary>The next launch on the same saved progress.</summary>
    public static Game Relaunch(string folder)
    {
        Printed = new StringWriter();
        Engine.output = Printed;
        return new Game(folder, 7);
    }
}
