using System;
using System.IO;

/// <summary>
/// The start: plays the game's scene and reads one command a line from standard input until it ends
/// (see README). Settings: GAME_PLAYERPREFS (the PlayerPrefs file; playerprefs.txt here if unset),
/// GAME_ANALYTICS_URL (events URL; unset sends nothing), GAME_DEBUG_BUILD (0 or false for a release build).
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string prefs = Environment.GetEnvironmentVariable("GAME_PLAYERPREFS");
        string debugBuild = Environment.GetEnvironmentVariable("GAME_DEBUG_BUILD");
        GameHost.Start(string.IsNullOrEmpty(prefs) ? Path.GetFullPath("playerprefs.txt") : prefs,
            Environment.GetEnvironmentVariable("GAME_ANALYTICS_URL"),
            debugBuild != "0" && !string.Equals(debugBuild, "false", StringComparison.OrdinalIgnoreCase));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.Out.Write(GameHost.Execute(line));
        }
        UnityEngine.EngineHost.Quit();
    }
}
