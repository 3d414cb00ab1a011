using UnityEngine;
using UnityEngine.UI;

public static partial class SceneBuilder
{
    private static TutorialMatch BuildTutorialPrefab(InGameUI inGamePrefab) { return null; }

    private static void RegisterDialogs() { }

    private static void BuildDebugConsole() { }
}
