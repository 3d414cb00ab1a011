using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The engine's part of a player's session: starts the scene SceneBuilder builds and carries out one
/// command a line (screen, click, drag, type, key, send, wait), returning what it prints.
/// </summary>
public static class GameHost
{
    public const float FrameTime = 1f / 30f;

    /// <summary>
    /// Plays the scene afresh with these settings (Program reads them from the environment); a null or
    /// empty analyticsUrl sends no events.
    /// </summary>
    public static void Start(string playerPrefsPath, string analyticsUrl, bool debugBuild)
    {
        EngineHost.Reset();
        EngineHost.ResourceFolders.Clear();
        EngineHost.ResourceFolders.Add(Path.Combine(AppContext.BaseDirectory, "Resources"));
        PlayerPrefs.FilePath = playerPrefsPath;
        UnityEngine.Debug.isDebugBuild = debugBuild;
        SceneBuilder.AnalyticsUrl = analyticsUrl;
        EngineHost.RegisterScene(SceneBuilder.SceneName, SceneBuilder.Build);
        Application.LoadLevel(SceneBuilder.SceneName);
        EngineHost.Frame(FrameTime);
    }

    public static string Execute(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return string.Empty;
        }
        string rest = words.Length > 1 ? words[1] : string.Empty;
        switch (words[0])
        {
            case "screen":
                return Screen();
            case "click":
                return Act(rest, Click);
            case "drag":
                int split = rest.LastIndexOf(' ');
                float dy = float.Parse(rest.Substring(split + 1), CultureInfo.InvariantCulture);
                return Act(rest.Substring(0, split), go => Drag(go, dy));
            case "type":
                EngineHost.TypeText(rest.Replace("\\n", "\n"));
                EngineHost.Frame(FrameTime);
                return string.Empty;
            case "key":
                EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                EngineHost.Frame(FrameTime);
                return string.Empty;
            case "send":
                int space = rest.LastIndexOf(' ');
                string method = rest.Substring(space + 1);
                return Act(rest.Substring(0, space), go => go.SendMessage(method));
            case "wait":
                EngineHost.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                return string.Empty;
            default:
                return "Unknown command: " + words[0] + "\n";
        }
    }

    private static string Act(string path, Action<GameObject> action)
    {
        GameObject go = FindByPath(path);
        if (go == null)
        {
            return "Nothing at " + path + "\n";
        }
        EngineHost.Invoke(() => action(go));
        EngineHost.Frame(FrameTime);
        return string.Empty;
    }

    /// <summary>A tap: pointer down, OnMouseDown, pointer up, click (a Button runs onClick), OnMouseUpAsButton.</summary>
    private static void Click(GameObject go)
    {
        var data = new PointerEventData();
        foreach (var handler in go.GetComponents<IPointerDownHandler>())
        {
            handler.OnPointerDown(data);
        }
        Message(go, "OnMouseDown");
        foreach (var handler in go.GetComponents<IPointerUpHandler>())
        {
            handler.OnPointerUp(data);
        }
        foreach (var handler in go.GetComponents<IPointerClickHandler>())
        {
            handler.OnPointerClick(data);
        }
        Message(go, "OnMouseUpAsButton");
    }

    private static void Message(GameObject go, string method)
    {
        if (go.GetComponents<MonoBehaviour>().Any(b => HasMethod(b, method)))
        {
            go.SendMessage(method);
        }
    }

    /// <summary>Drags the pointer by dy on that object: a ScrollRect's content follows (choosing a bet), an EventTrigger calls its methods.</summary>
    private static void Drag(GameObject go, float dy)
    {
        var data = new PointerEventData { delta = new Vector2(0, dy) };
        foreach (var handler in go.GetComponents<IBeginDragHandler>())
        {
            handler.OnBeginDrag(data);
        }
        EngineHost.MousePosition += new Vector3(0, dy, 0);
        foreach (var handler in go.GetComponents<IDragHandler>())
        {
            handler.OnDrag(data);
        }
    }

    private static bool HasMethod(object target, string method)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            if (type.GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly) != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>Every active object, from the roots down, in sibling order.</summary>
    private static List<GameObject> ActiveObjects()
    {
        var result = new List<GameObject>();
        foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
        {
            Walk(root, result);
        }
        return result;
    }

    private static void Walk(Transform t, List<GameObject> result)
    {
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        result.Add(t.gameObject);
        foreach (Transform child in t)
        {
            Walk(child, result);
        }
    }

    public static GameObject FindByPath(string path)
    {
        return ActiveObjects().FirstOrDefault(go => go.LongName() == path);
    }

    /// <summary>Each active Text with its path, each clickable object, the betting wheel, each face-up card's face (glowing while playable, dimmed when it does not score).</summary>
    public static string Screen()
    {
        var output = new StringBuilder();
        foreach (GameObject go in ActiveObjects())
        {
            string path = go.LongName();
            foreach (Text text in go.GetComponents<Text>())
            {
                if (text.enabled && text.color.a > 0 && !string.IsNullOrEmpty(text.text) && !FadedOut(go))
                {
                    output.Append("text   ").Append(path).Append(": ").Append(text.text.Replace("\n", "\\n")).Append('\n');
                }
            }
            if (IsClickable(go))
            {
                output.Append("click  ").Append(path).Append('\n');
            }
            GoldBettingUI wheel = go.GetComponent<GoldBettingUI>();
            if (wheel != null)
            {
                output.Append(Wheel(path, wheel));
            }
            HandCard card = go.GetComponent<HandCard>();
            if (card != null && card.Card != null && card.IsFacingUp)
            {
                output.Append("card   ").Append(path).Append(": ").Append(card.Card.Number).Append(" of ").Append(card.Card.Suit).Append('s')
                    .Append(card._glowParticles != null && card._glowParticles.isPlaying ? " (glowing)" : string.Empty)
                    .Append(Dimmed(go) ? " (dimmed)\n" : "\n");
            }
        }
        return output.ToString();
    }

    /// <summary>
    /// The betting wheel in tier order: the tier the arrows point at in brackets, a tier under its padlock
    /// "(locked)", one greyed out for want of gold "(greyed)"; then the tier in the middle, in front.
    /// </summary>
    private static string Wheel(string path, GoldBettingUI wheel)
    {
        var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
        var tiers = (Transform[])typeof(GoldBettingUI).GetField("betAmountButtons", flags).GetValue(wheel);
        if (tiers == null)
        {
            return string.Empty;
        }
        int selected = (int)typeof(GoldBettingUI).GetField("selectedBetAmountIndex", flags).GetValue(wheel);
        var greyed = (Material)typeof(GoldBettingUI).GetField("betAmountUnavailableMaterial", flags).GetValue(wheel);
        var middle = (Transform)typeof(GoldBettingUI).GetField("foremostButton", flags).GetValue(wheel);
        var line = new StringBuilder("wheel  ").Append(path).Append(':');
        for (int i = 0; i < tiers.Length; i++)
        {
            line.Append(' ').Append(i == selected ? "[" + Amount(tiers[i]) + "]" : Amount(tiers[i]));
            if (tiers[i].Find("PadLock").gameObject.activeSelf)
            {
                line.Append("(locked)");
            }
            else if (tiers[i].GetComponent<Image>().material == greyed)
            {
                line.Append("(greyed)");
            }
        }
        if (middle != null)
        {
            line.Append("; in the middle: ").Append(Amount(middle));
        }
        return line.Append('\n').ToString();
    }

    /// <summary>A tier's amount as it reads, without its rich-text tags.</summary>
    private static string Amount(Transform tier)
    {
        return System.Text.RegularExpressions.Regex.Replace(tier.Find("GoldText").GetComponent<Text>().text, "<[^>]*>", string.Empty);
    }

    /// <summary>A card drawn darker than half its colour (the results dim the cards that do not score).</summary>
    private static bool Dimmed(GameObject go)
    {
        Renderer renderer = go.GetComponent<Renderer>();
        Color color = renderer != null && renderer.sharedMaterial != null ? renderer.sharedMaterial.color : Color.white;
        return Mathf.Max(color.r, Mathf.Max(color.g, color.b)) < 0.5f;
    }

    /// <summary>A CanvasGroup faded to nothing on the object or above it hides its texts.</summary>
    private static bool FadedOut(GameObject go)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0)
            {
                return true;
            }
        }
        return false;
    }

    private static bool IsClickable(GameObject go)
    {
        Button button = go.GetComponent<Button>();
        if (button != null)
        {
            return button.enabled && button.interactable;
        }
        return go.GetComponents<MonoBehaviour>().Any(b => b.enabled && HasMethod(b, "OnMouseUpAsButton"));
    }
}
