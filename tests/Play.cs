using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

// The stand-in engine is one world for the whole process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as example/ does, each time with its own save folder and a fixed seed,
/// and reaches into scripts only to set up a case or read a result.</summary>
public static class Play
{
    private const BindingFlags AnyField = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static StringWriter Printed;
    public static string Folder;

    /// <summary>A launch whose saved progress holds the given values first.</summary>
    public static Game Launch(params (string key, object value)[] saved)
    {
        Folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = Folder;
        foreach (var pair in saved)
        {
            if (pair.value is bool) PlayerPrefs.SetBool(pair.key, (bool)pair.value);
            else PlayerPrefs.SetInt(pair.key, (int)pair.value);
        }
        PlayerPrefs.Flush();
        return Relaunch();
    }

    /// <summary>The next launch on the same saved progress; from a copy of its folder when the store
    /// has to be read back from the file, as a new process would.</summary>
    public static Game Relaunch(bool fromFile = false)
    {
        if (fromFile)
        {
            string copy = Folder + "-next";
            Directory.CreateDirectory(copy);
            foreach (string file in Directory.GetFiles(Folder)) File.Copy(file, Path.Combine(copy, Path.GetFileName(file)));
            Folder = copy;
        }
        Printed = new StringWriter();
        Engine.output = Printed;
        GroundScript.currentWindDirection = 0;
        return new Game(Folder, 7);
    }

    public static GameObject Runner { get { return GameObject.FindWithTag("Player"); } }

    /// <summary>Taps start and waits until the runner has landed.</summary>
    public static GameObject StartRun(Game game)
    {
        game.Run("tap start");
        game.Wait(4.5f);
        return Runner;
    }

    /// <summary>Keeps the runner blinking, so animals pass through it.</summary>
    public static void Shield() { Set(Runner.GetComponent<PlayerScript>(), "flashTimer", 1e6f); }

    /// <summary>Runs frames until the condition holds; with hold, the runner is kept where it stands.</summary>
    public static void WaitFor(Game game, Func<bool> condition, float seconds, bool hold = false)
    {
        Vector3 place = Runner != null ? Runner.transform.position : Vector3.zero;
        for (float t = 0; t < seconds && !condition(); t += Game.FrameTime)
        {
            game.Wait(Game.FrameTime);
            if (hold && Runner != null) Runner.transform.position = place;
        }
        Assert.True(condition(), "did not happen within " + seconds + " s");
    }

    /// <summary>Ends the wave now and waits, holding the runner, for the next one to begin.</summary>
    public static void NextWave(Game game)
    {
        int wave = game.Logic.waveNumber;
        game.Logic.distance = 66;
        WaitFor(game, () => game.Logic.waveNumber == wave + 1, 40, true);
    }

    public static T Get<T>(object target, string field) { return (T)target.GetType().GetField(field, AnyField).GetValue(target); }
    public static void Set(object target, string field, object value) { target.GetType().GetField(field, AnyField).SetValue(target, value); }
    public static object Call(object target, string method, params object[] args) { return target.GetType().GetMethod(method, AnyField).Invoke(target, args); }

    public static T Script<T>(string objectName) { return GameObject.Find(objectName).GetComponent<T>(); }
    public static GUITexture Gui(string objectName) { return Script<GUITexture>(objectName); }
}
