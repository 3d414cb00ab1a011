/*
 * Fades a black UI Image between opaque and transparent over a given number of seconds. DoFade
 * picks the direction and starts one coroutine per call; each coroutine changes only the Image's
 * alpha, linearly with frame time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AnimatedFade : MonoBehaviour
{
    [SerializeField]
    private Image _blackout;

    public void DoFade(bool fadeIn, float duration)
    {
        if (fadeIn)
        {
            StartCoroutine(DoFadeIn(duration));
        }
        else
        {
            StartCoroutine(DoFadeOut(duration));
        }
    }
    
    private IEnumerator DoFadeIn(float dur)
    {
        float timer = 0;
        // A duration of zero or less skips the loop and leaves the colour unchanged; timer grows
        // after the yield, so the first frame draws t = 0.
        while (timer < dur)
        {
            _blackout.color = Color.Lerp(new Color(0, 0, 0, 1), new Color(0, 0, 0, 0), timer / dur);
            yield return null;
            timer += Time.deltaTime;
        }
    }

    private IEnumerator DoFadeOut(float dur)
    {
        float timer = 0;
        while (timer < dur)
        {
            _blackout.color = Color.Lerp(new Color(0, 0, 0, 0), new Color(0, 0, 0, 1), timer / dur);
            yield return null;
            timer += Time.deltaTime;
        }
    }
}
