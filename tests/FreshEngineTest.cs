using UnityEngine;

/// <summary>Before each test: a reset engine, empty in-memory PlayerPrefs, and analytics with no providers
/// (the game's Debug.LogError sends an event, which throws until Misara is configured).</summary>
public abstract class FreshEngineTest
{
    protected FreshEngineTest()
    {
        EngineHost.Reset();
        PlayerPrefs.FilePath = null;
        Misara.Configure(new AnalyticsProvider[0]);
    }
}
