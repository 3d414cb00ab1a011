using System;
using UnityEngine;

/// <summary>
/// A countdown in game time on its own GameObject. It destroys itself once it completes or is
/// aborted, so a reference to it then tests false.
/// </summary>
public class Timer : MonoBehaviour
{
    private Action _onComplete;
    private bool _stopped;

    /// <summary>
    /// Fires once when the time runs out, before the callback given to Create.
    /// </summary>
    public event Action onTimerComplete;

    public float TimeRemaining { get; private set; }

    public static Timer Create(float seconds, Action onComplete = null)
    {
        Timer timer = new GameObject("Timer").AddComponent<Timer>();
        timer.TimeRemaining = seconds;
        timer._onComplete = onComplete;
        return timer;
    }

    /// <summary>
    /// Stops the countdown without completing it.
    /// </summary>
    public void Abort()
    {
        _stopped = true;
        Destroy(gameObject);
    }

    private void Update()
    {
        if (_stopped)
        {
            return;
        }

        TimeRemaining = Mathf.Max(0f, TimeRemaining - Time.deltaTime);
        if (TimeRemaining <= 0f)
        {
            _stopped = true;
            onTimerComplete.SafeInvoke();
            _onComplete.SafeInvoke();
            Destroy(gameObject);
        }
    }
}
