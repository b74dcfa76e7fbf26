using System;
using System.Globalization;
using System.Linq;
using AssemblyCSharp;
using UnityEngine;

/// <summary>
/// Does the Unity player's part: builds the scene, runs frames of 1/60 s of game time, and turns
/// typed commands into touches, tilt, the back key and the app leaving or returning.
/// </summary>
public class Game
{
    public const float FrameTime = 1f / 60;

    public Game(string saveFolder, int seed)
    {
        Engine.Reset();
        Application.persistentDataPath = saveFolder;
        UnityEngine.Random.InitState(seed);
        GameScene.Build();
        Engine.Frame(FrameTime);
    }

    public GameLogic Logic { get { return GameObject.FindWithTag("GameScripts").GetComponent<GameLogic>(); } }

    public void Wait(float seconds)
    {
        for (int frame = 0; frame < Math.Round(seconds / FrameTime) && !Engine.quitRequested; frame++) Engine.Frame(FrameTime);
    }

    /// <summary>Runs one command and returns what the screen shows after it.</summary>
    public string Run(string command)
    {
        string[] words = command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        float[] numbers = words.Skip(1).Select(w => { float f; return float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : float.NaN; }).ToArray();
        switch (words[0])
        {
            case "tap":
                if (numbers.Length == 2) Touch(new Vector3(numbers[0], numbers[1], 0), new Vector3(numbers[0], numbers[1], 0), 1);
                else
                {
                    GameObject element = GameObject.Find(words[1]);
                    if (element == null || element.GetComponent<GUITexture>() == null) return "no element named " + words[1];
                    Rect rect = element.GetComponent<GUITexture>().GetScreenRect();
                    Vector3 centre = new Vector3(rect.x + rect.width / 2, rect.y + rect.height / 2, 0);
                    if (centre.x < 0 || centre.y < 0 || centre.x >= Screen.width || centre.y >= Screen.height) return words[1] + " is not on screen";
                    Touch(centre, centre, 1);
                }
                break;
            case "drag":
                Touch(new Vector3(numbers[0], numbers[1], 0), new Vector3(numbers[2], numbers[3], 0), 10);
                break;
            case "tilt":
                Input.acceleration = new Vector3(numbers[0], numbers[1], numbers[2]);
                break;
            case "back":
                Input.PressKey(KeyCode.Escape);
                Engine.Frame(FrameTime);
                break;
            case "leave":
            case "return":
                Engine.ApplicationPause(words[0] == "leave");
                break;
            case "wait":
                Wait(numbers[0]);
                break;
            default:
                return "unknown command: " + command;
        }
        return Status();
    }

    /// <summary>A touch held for the given frames, moving from one screen point to another.</summary>
    private void Touch(Vector3 from, Vector3 to, int frames)
    {
        Input.Touch(from, true);
        Engine.Frame(FrameTime);
        for (int frame = 1; frame < frames; frame++)
        {
            Input.mousePosition = from + (to - from) * ((float)frame / frames);
            Engine.Frame(FrameTime);
        }
        Input.Touch(to, false);
        Engine.Frame(FrameTime);
    }

    /// <summary>One line of what the screen shows.</summary>
    public string Status()
    {
        GameLogic logic = Logic;
        Vector2 view = new Vector2(0.5f, 0.5f) - (Vector2)logic.GetComponent<InputHandlerScript>().guiElementOffset;
        int screen = Enumerable.Range(0, GameScene.Anchors.Length).OrderBy(i => (GameScene.Anchors[i] - view).sqrMagnitude).First();
        GameObject runner = GameObject.FindWithTag("Player");
        return string.Format(CultureInfo.InvariantCulture,
            "{0} | level {1} wave {2} | score {3} gems {4} distance {5} | {6} | screen {7} | runner {8} | animals {9} gems {10} power-ups {11} | {12} | music {13} | {14}",
            logic.currentState, logic.levelNumber, logic.waveNumber, logic.currentScore, logic.gemCount, logic.distance,
            logic.paused ? "paused" : "running", (AnchorPoint)screen, runner != null ? runner.transform.position.ToString() : "none",
            GameObject.FindGameObjectsWithTag("Animal").Length, GameObject.FindGameObjectsWithTag("Gem").Length, GameObject.FindGameObjectsWithTag("PowerUp").Length,
            GameObject.Find("Environment Group").GetComponent<EnvironmentScript>().currentPreset, logic.BGMusic.enabled ? "on" : "off",
            GameObject.Find("FPS Counter").GetComponent<GUIText>().text);
    }
}
