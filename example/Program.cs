using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game on the data folder named by GAME_DATA and reads commands, one a line,
/// until the input ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        string dataFolder = Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(Path.GetTempPath(), "game-data");
        GameScene.Launch(dataFolder);

        string line;
        while (!EngineHost.quitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                string output = Commands.Run(line);
                if (!string.IsNullOrEmpty(output)) Console.WriteLine("> " + output);
            }
            catch (Exception e)
            {
                Console.WriteLine("> cannot do that: " + e.Message);
            }
        }
    }
}
