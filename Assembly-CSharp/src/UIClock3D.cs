/*
 * Animates a 3D clock that counts down a round. DoRoundSequence fades the face up and spins the
 * minute hand once over the round duration. Update watches the shared roundTimer to step the hour
 * hand one hour near the end of the round and to start flashing the face in the round's last part.
 * Fades run through a private copy of the clock material, and the transitioning, fadeDown and
 * flashing flags link Update, DoClockfaceFlash and DoClockFade into a chain of alternating fades.
 * The clock is hidden on every frame in which the results screen is active.
 */
using System.Collections;
using UnityEngine;
using AnimationCurve = UnityEngine.AnimationCurve;

/// <summary>
/// Handles the display of an in game user interface element in the form of a 3D clock
/// </summary>
public class UIClock3D : MonoBehaviour
{
    #region Inspector
    [SerializeField]
    private float _roundDuration = 10f;

    [SerializeField]
    private float _hourHandTransitionDuration = 0.5f;

    [SerializeField]
    private float _overshootDuration = 0.2f;


    [SerializeField]
    private float _oscilateDuration = 0.2f;

    [SerializeField]
    private float _clockFadeDuration = 0.7f;

    [SerializeField]
    private Transform _hourHand;

    [SerializeField]
    private Transform _minuteHand;

    [SerializeField]
    private Transform _clock;

    [SerializeField]
    private AnimationCurve _fadeUpCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));

    [SerializeField]
    private Color _fadeTint;
    #endregion

    private Material _clockMat;
    /// <summary>
    /// Seconds into the current round; only DoMinuteRotation advances it and resets it to 0, while
    /// Update reads it.
    /// </summary>
    private float roundTimer;

    /// <summary>
    /// Each string is tied by its attribute to the method of the same name in this class.
    /// </summary>
    [ExposedMethodAttribute("HourTransition")]
    public string hourTransition = "Do Hour Rotation";

    [ExposedMethodAttribute("MinuiteRotation")]
    public string minuiteRotation = "Do Minute Rotation";

    [ExposedMethodAttribute("DoRoundSequence")]
    public string RoundTest = "Do Round Sequence";

    [SerializeField]
    private ResultsScreen _resultsScreen;

    private void Start()
    {
        // When a Showdown instance exists, its turn duration replaces the Inspector value, so hand
        // speed and flash timing follow the game's turn length.
        if (Showdown.Instance)
        {
            _roundDuration = Showdown.Instance.TurnDuration;
        }

        // initial setup
        ResetClock();

        Renderer clockRend = _clock.GetComponent<Renderer>();
        // Works on a copy of the renderer's material so tint changes affect only this clock; the
        // original tint is kept as a fade endpoint, and the face starts at _fadeTint.
        _clockMat = new Material(clockRend.material);
        clockRend.material = _clockMat;
        _startingTint = _clockMat.GetColor("_TintColor");
        _clockMat.SetColor("_TintColor", _fadeTint);
    }

    private bool hourHandTrans;
    private bool minuteHandTrans;
    private bool flashing;
    private void Update()
    {
        // Visibility is set on every frame, so the clock reappears as soon as the results screen
        // closes.
        if (_resultsScreen && _resultsScreen.gameObject.activeSelf)
        {
            DisableClock();
        }
        else
        {
            EnableClock();
        }
        if (!hourHandTrans)
        {
            if (minuteHandTrans)
            {
                // The hour step starts only while the minute hand is turning and within the step's
                // duration of the round's end; with a 10 second round and a 0.5 second step, it
                // begins after 9.5 seconds. hourHandTrans blocks a second start until the step
                // finishes.
                if (roundTimer > _roundDuration - _hourHandTransitionDuration)
                {
                    hourHandTrans = true;
                    StartCoroutine(DoHourTransition());
                }
            }
        }

        // Flashing starts when the time left drops under the round length divided by 3.3, about
        // 3.03 seconds of a 10 second round; flashing is set first, so only one chain of fades
        // begins.
        if (_roundDuration - roundTimer < _roundDuration / 3.3f && !flashing)
        {
            flashing = true;
            DoClockfaceFlash();
        }
        else if (_roundDuration - roundTimer >= _roundDuration / 3.3f)
        {
            // Once the remaining time rises above the threshold again the flashing stops, and the
            // pass under way ends with a fade back.
            flashing = false;
        }
    }

    private bool transitioning;
    private bool fadeDown;

    /// <summary>
    /// Fades the face from _fadeTint back to its original tint and starts the minute hand unless it
    /// is already turning.
    /// </summary>
    public void DoRoundSequence()
    {
        fadeDown = false;
        StartCoroutine(DoClockFade());

        if (!minuteHandTrans)
        {
            minuteHandTrans = true;
            StartCoroutine(DoMinuteRotation());
        }
    }

    private void HourTransition()
    {
        StartCoroutine(DoHourTransition());
    }

    private void MinuiteRotation()
    {
        StartCoroutine(DoMinuteRotation());
    }

    private IEnumerator DoMinuteRotation()
    {
        Vector3 startRot = _minuteHand.eulerAngles;
        // Turns 360 / _roundDuration degrees per second, one full turn across the round;
        // roundTimer grows after each yield, so the spin stops on the first frame at or past the
        // duration.
        while (roundTimer < _roundDuration)
        {
            _minuteHand.Rotate(Vector3.forward, 1f / _roundDuration * 360f * Time.deltaTime);
            yield return null;
            roundTimer += Time.deltaTime;
        }

        float timer = 0f;
        // Frame steps leave the hand slightly off, so it is then eased onto exactly one turn past
        // its start over _overshootDuration.
        Quaternion curRot = _minuteHand.rotation;
        while (timer < _overshootDuration)
        {
            _minuteHand.rotation = Quaternion.Lerp(curRot, Quaternion.Euler(startRot + new Vector3(0, 0, 360f)), timer / _overshootDuration);
            yield return null;
            timer += Time.deltaTime;
        }
        // Clearing both lets the next DoRoundSequence start a fresh round and stops Update from
        // starting another hour step; with roundTimer at 0, the time left is back above the flash
        // threshold.
        minuteHandTrans = false;
        roundTimer = 0f;
    }

    private IEnumerator DoHourTransition()
    {
        float timer = 0f;
        Vector3 startRot = _hourHand.eulerAngles;
        while (timer < _hourHandTransitionDuration)
        {
            // Turns 30 degrees, one twelfth of the face, spread evenly over
            // _hourHandTransitionDuration, and is then eased onto exactly start plus 30.
            _hourHand.Rotate(Vector3.forward, 1f / _hourHandTransitionDuration * 30f * Time.deltaTime);
            yield return null;
            timer += Time.deltaTime;
        }
        timer = 0f;
        Quaternion curRot = _hourHand.rotation;
        while (timer < _overshootDuration)
        {
            _hourHand.rotation = Quaternion.Lerp(curRot, Quaternion.Euler(startRot + new Vector3(0, 0, 30)), timer / _overshootDuration);
            yield return null;
            timer += Time.deltaTime;
        }
        hourHandTrans = false;
    }

    private void DoClockfaceFlash()
    {
        // Does nothing while a fade is under way, so only one fade runs at a time.
        if (!transitioning)
        {
            // While flashing, runs a short fade that calls back here when it ends, so the passes
            // alternate direction for as long as flashing stays set.
            if (flashing)
            {
                StartCoroutine(DoClockFade(true));
            }
            else
            {
                fadeDown = true;
                StartCoroutine(DoClockFade());
            }
        }
    }

    private Color _startingTint;
    private IEnumerator DoClockFade(bool oscilate = false)
    {
        transitioning = true;
        float timer = 0;
        // Oscillating passes use _oscilateDuration; the round's opening fade and the closing fade
        // use _clockFadeDuration.
        float dur = oscilate ? _oscilateDuration : _clockFadeDuration;
        while (timer < dur)
        {
            if (fadeDown)
            {
                // _fadeUpCurve turns the elapsed fraction into the blend weight, so its shape sets
                // the easing; fadeDown blends from the original tint to _fadeTint, otherwise the
                // reverse.
                _clockMat.SetColor("_TintColor", Color.Lerp(_startingTint, _fadeTint, _fadeUpCurve.Evaluate(timer / dur)));
            }
            else
            {
                _clockMat.SetColor("_TintColor", Color.Lerp(_fadeTint, _startingTint, _fadeUpCurve.Evaluate(timer / dur)));
            }
            yield return null;
            timer += Time.deltaTime;
        }
        // Cleared before the chained call, so that call can start the next pass.
        transitioning = false;
        if (oscilate)
        {
            // Flipping the direction before the call makes the next pass fade the other way.
            fadeDown = !fadeDown;
            DoClockfaceFlash();
        }
    }

    private void DisableClock()
    {
        _clock.gameObject.SetActive(false);
        _minuteHand.gameObject.SetActive(false);
        _hourHand.gameObject.SetActive(false);
    }

    private void EnableClock()
    {
        _clock.gameObject.SetActive(true);
        _minuteHand.gameObject.SetActive(true);
        _hourHand.gameObject.SetActive(true);
    }

    public void ResetClock()
    {
        // Fixed starting local angles for both hands; each rotation coroutine measures its turn
        // from wherever its hand sits when it starts.
        _minuteHand.localRotation = Quaternion.Euler(Vector3.zero);
        _hourHand.localRotation = Quaternion.Euler(new Vector3(0, 0, 210));
    }
}
