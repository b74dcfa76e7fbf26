using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game as the Unity player would and plays it from commands on standard input, one a
/// line. Settings: --save FOLDER (saved progress) and --seed N (the random seed).
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string saveFolder = Path.Combine(Path.GetTempPath(), "game-save");
        int seed = 1;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--save") saveFolder = args[i + 1];
            else if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
        }
        var game = new Game(saveFolder, seed);
        Console.WriteLine(game.Status());
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            Console.WriteLine(game.Run(line));
        }
    }
}
