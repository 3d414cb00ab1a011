using UnityEngine;
using UnityEngine.UI;

public static partial class SceneBuilder
{
    private static RateAppController BuildMenuServices() { return null; }

    private static ResultsScreen BuildResultsScreen() { return null; }

    private static MainMenuUI BuildMainMenuPrefab() { return null; }
}
