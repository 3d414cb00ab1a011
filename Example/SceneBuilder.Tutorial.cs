using UnityEngine;
using UnityEngine.UI;

public static partial class SceneBuilder
{
    /// <summary>
    /// The tutorial, over the in-game UI it creates: its raycaster, the dimming fade and its clear hole, the
    /// message box, and the full-screen tap-to-continue overlay.
    /// </summary>
    private static TutorialMatch BuildTutorialPrefab(InGameUI inGamePrefab)
    {
        GameObject root = Node("Tutorial", null);
        root.AddComponent<GraphicRaycaster>();
        TutorialMatch tutorial = root.AddComponent<TutorialMatch>();
        Set(tutorial, "_inGameUIPrefab", inGamePrefab);

        GameObject fade = Node("Fade", root.transform);
        Image dim = fade.AddComponent<Image>();
        dim.color = new Color(0f, 0f, 0f, 0f);
        TutorialFade tutorialFade = fade.AddComponent<TutorialFade>();
        Set(tutorialFade, "_fade", dim);
        Set(tutorialFade, "_clearMask", Node("Hole", fade.transform).GetComponent<RectTransform>());

        GameObject message = Node("Message", root.transform);
        message.AddComponent<CanvasGroup>();
        message.AddComponent<TutorialTextBox>();
        Label("Text", message.transform);

        Button tap = Btn("TapToContinue", root.transform, tutorial, "OnOverlayClicked", "TAP TO CONTINUE");
        tap.gameObject.SetActive(false);
        Set(tutorial, "_tapAnywhereToContinue", tap.gameObject);
        return Prefab<TutorialMatch>(root);
    }

    /// <summary>The rematch dialogs, loaded by RematchRequestController under their script's name.</summary>
    private static void RegisterDialogs()
    {
        GameObject sent = Node("RematchSent", null);
        RematchRequestSentUI sentUI = sent.AddComponent<RematchRequestSentUI>();
        Label("Text", sent.transform, "WAITING FOR YOUR RIVAL TO ACCEPT THE REMATCH");
        Btn("Cancel", sent.transform, sentUI, "Cancel", "CANCEL");
        EngineHost.RegisterResource("RematchRequestSentUI", EngineHost.MakeTemplate(sent));

        GameObject received = Node("RematchReceived", null);
        RematchRequestReceivedUI receivedUI = received.AddComponent<RematchRequestReceivedUI>();
        Label("Text", received.transform, "YOUR RIVAL WANTS A REMATCH");
        Btn("Accept", received.transform, receivedUI, "OnAccept", "ACCEPT");
        Btn("Decline", received.transform, receivedUI, "OnDecline", "DECLINE");
        EngineHost.RegisterResource("RematchRequestReceivedUI", EngineHost.MakeTemplate(received));

        GameObject failed = Node("RematchFailed", null);
        RematchRequestFailedUI failedUI = failed.AddComponent<RematchRequestFailedUI>();
        Set(failedUI, "messageText", Label("Text", failed.transform));
        Btn("Ok", failed.transform, failedUI, "OnOkPressed", "OK");
        EngineHost.RegisterResource("RematchRequestFailedUI", EngineHost.MakeTemplate(failed));
    }

    /// <summary>
    /// The debug console under DisableDebug, which activates it in a development build and destroys it
    /// otherwise. Its panels stay hidden until the back quote is typed.
    /// </summary>
    private static void BuildDebugConsole()
    {
        var debug = new GameObject("Debug");
        debug.AddComponent<DisableDebug>();

        GameObject consoleObject = Node("Console", debug.transform, false);
        consoleObject.AddComponent<Canvas>().enabled = false;
        consoleObject.AddComponent<DebugSwitch>();
        consoleObject.AddComponent<UserInputInterface>();
        DebugConsole console = consoleObject.AddComponent<DebugConsole>();
        console.ActionKeys = new DebugConsole.KeyMappings();

        GameObject panels = Node("Panels", consoleObject.transform, false);
        console.ConsoleUIRoot = panels;
        console.OutputPanel = Node("Output", panels.transform).AddComponent<DebugConsoleOutputPanel>();
        console.OutputPanel.Label = Label("Text", console.OutputPanel.transform);
        console.AutoCompletePanel = Node("AutoComplete", panels.transform).AddComponent<DebugConsoleOutputPanel>();
        console.AutoCompletePanel.Label = Label("Text", console.AutoCompletePanel.transform);
        console.InputPanel = Node("Input", panels.transform).AddComponent<DebugConsoleInputPanel>();
        console.InputPanel.Label = Label("Text", console.InputPanel.transform, "> ");
    }
}
