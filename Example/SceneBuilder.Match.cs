using UnityEngine;
using UnityEngine.UI;

public static partial class SceneBuilder
{
    private static void BuildPlayArea() { }

    private static InGameUI BuildInGamePrefab() { return null; }

    private static PreGameUI BuildPreGamePrefab() { return null; }
}
