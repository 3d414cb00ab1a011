/*
 * Shows one message at a time on a label, keeps it fully visible for a given time, then fades
 * every listed graphic out linearly. A new Show stops the running fade and starts over.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

//Component in charge of transitional text w/ fade out and fade in support
public class InGameUITextbox : MonoBehaviour 
{
    [SerializeField]
    private Text _label;
    [SerializeField]
    private Graphic[] _graphicsToFade;

    private Coroutine _running = null;

    /// <summary>
    /// Hides the graphics only if Show has not already started a fade, so a message shown before
    /// Start stays visible.
    /// </summary>
    protected void Start()
    {
        if (_running == null)
        {
            SetAlpha(0f);
        }
    }

    private void SetAlpha(float alpha)
    {
        foreach (var graphic in _graphicsToFade)
        {
            var color = graphic.color;
            color.a = alpha;
            graphic.color = color;
        }
    }

    public void Show(string text, float time, float fadeoutTime = 0.75f)
    {
        if (_running != null)
        {
            StopCoroutine(_running);
        }
        _label.text = text;
        SetAlpha(1f);
        _running = StartCoroutine(FadeOut(time, fadeoutTime));
    }

    /// <summary>
    /// Example: with fadeoutTime 0.75, alpha is about 0.5 after 0.375 s of fading. An infinite time
    /// never leaves the first loop, so the text stays until the next Show.
    /// </summary>
    private IEnumerator FadeOut(float time, float fadeoutTime)
    {
        float elapsed = 0f;
        while (elapsed < time)
        {
            elapsed += Time.deltaTime;
            yield return null;
        }
        elapsed = 0f;
        while (elapsed < fadeoutTime)
        {
            elapsed += Time.deltaTime;
            SetAlpha(1f - elapsed/fadeoutTime);
            yield return null;
        }
        SetAlpha(0f);
        _running = null;
    }
}
