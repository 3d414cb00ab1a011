using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>Plays the scene Example builds, driven the way the start's commands drive it, on a fresh PlayerPrefs file.</summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string PrefsPath = Path.GetTempFileName();

    /// <summary>The analytics events URL the game is started with (null: no events sent).</summary>
    protected string AnalyticsUrl;

    /// <summary>Starts the game with these saved ints (e.g. ("MATCHES_PLAYED", 1)) as a player's earlier sessions left them.</summary>
    protected void Start(params (string key, int value)[] saved)
    {
        PhotonTestServer.Reset();
        PlayerPrefs.FilePath = PrefsPath;
        foreach (var (key, value) in saved)
        {
            PlayerPrefs.SetInt(key, value);
        }
        PlayerPrefs.Save();
        GameHost.Start(PrefsPath, AnalyticsUrl, true);
    }

    protected static string Do(params string[] commands)
    {
        var output = new StringBuilder();
        foreach (string command in commands)
        {
            output.Append(GameHost.Execute(command));
        }
        return output.ToString();
    }

    protected static string Screen()
    {
        return GameHost.Screen();
    }

    public void Dispose()
    {
        EngineHost.Reset();
        File.Delete(PrefsPath);
    }
}
