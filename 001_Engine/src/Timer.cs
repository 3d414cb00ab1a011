using System;
using UnityEngine;

/// <summary>
/// A countdown in game time on its own GameObject. It destroys itself once it completes or is
/// aborted, so a reference to it then tests false.
/// </summary>
public class Timer : MonoBehaviour
{
    private float _timeRemaining;
    private Action _onComplete;
    private bool _stopped;

    /// <summary>
    /// Fires once when the time runs out, before the callback given to Create.
    /// </summary>
    public event Action onTimerComplete;

    public float TimeRemaining
    {
        get { return _timeRemaining; }
    }

    public static Timer Create(float seconds, Action onComplete = null)
    {
        Timer timer = new GameObject("Timer").AddComponent<Timer>();
        timer._timeRemaining = seconds;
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

        _timeRemaining = Mathf.Max(0f, _timeRemaining - Time.deltaTime);
        if (_timeRemaining <= 0f)
        {
            _stopped = true;
            onTimerComplete.SafeInvoke();
            _onComplete.SafeInvoke();
            Destroy(gameObject);
        }
    }
}
