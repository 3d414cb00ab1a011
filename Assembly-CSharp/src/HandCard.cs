using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// HandCard class
/// Controls the little card objects visible at the bottom right
/// Takes input when the local player is able
/// Communicates to talk to PlayArea.cs to do the action of swapping
/// cards or doing end game communications
/// </summary>

public class HandCard : MonoBehaviour
{
    /// <summary>
    /// Intializes this component
    /// Sets up various graphical and card data
    /// </summary>
    /// <param name="clickCallback">The function to call when the card is clicked</param>
    public void Initialize(Func<CardDescriptor, bool> clickCallback)
    {
        // Everything fetched here is used by the other methods; Initialize must run before any
        // other call, or mat and t stay null.
        t = transform;
        animator = GetComponent<Animator>();
        _glowParticles = GetComponentInChildren<ParticleSystem>();
        mat = GetComponentInChildren<SkinnedMeshRenderer>().material;
        
        _boxCol = GetComponentInChildren<BoxCollider>();

        // A null callback is replaced by one that does nothing, so CardUpBtn can always invoke it.
        _clickCallback = clickCallback ?? EmptyCallback;

        // Taken before any fade changes mat.color; the release and fade-up routines return to this
        // color.
        cardDefaultColor = mat.color;

        // Reset shader properties
        mat.SetTextureOffset("_SheenTex", new Vector2(0, -1));

        // Set the Sprite for the back
        SetCardBack(CardBack);

        // Add event listeners
        InGameUI.onCardsBecamePlayable += OnCardsBecamePlayable;
        // Initialize subscribes each time it runs, so calling it twice adds the handlers twice.
        // OnDestroy removes only one subscription per call.
        InGameUI.onCardsBecameUnplayable += OnCardsBecameUnplayable;
        
        // This must come after the mat access above, which already gives the renderer its own
        // material instance.
        originalCardMaterial = cardRenderer.sharedMaterial;
    }

    private void OnDestroy()
    {
        InGameUI.onCardsBecamePlayable -= OnCardsBecamePlayable;
        InGameUI.onCardsBecameUnplayable -= OnCardsBecameUnplayable;
    }


    [SerializeField] private Sprite _defaultCardFront;  // The default front of the cards
    [SerializeField] private BoxCollider _boxCol;        // This cards trigger collider on which to check mouse input from

    [Space(10)]
    [Header("Card up and down data")]
    [SerializeField] private float _cardFadeDuration;      // How long it takes to swap the card colors
    [SerializeField] private AnimationCurve _cardFadeCurve;     // Easing curve for the card fading
    [SerializeField] private AnimationCurve _cardAngleCurve;    // Easing for the angle rotation

    [Space(10)]
    [Header("Fake 3D visuals")]
    [SerializeField] private AnimationCurve _cardPushBackCurve; // The easing curve for pushing the card back when clicked

    [Space(10)]
    [Header("Card renderer")]
    [SerializeField] private Renderer cardRenderer;         // Renderer for the card so we can change the color

    [Space(10)]
    [Header("Audio clips")]
    [SerializeField] private AudioClip cardTappedAudioClip; // Sound effect when the player clicks on a card

    private Color cardDefaultColor;     // The default color of the card
    private Vector2 cardAngle;             // The card's angle relative to the mouse

    private Transform t;
    private Func<CardDescriptor, bool> _clickCallback;     // Callback when the card has been clicked
    private bool _mouseDown;         // Our down-state

    private Coroutine _cardDownCo;      // The coroutine that makes the card fade out
    public ParticleSystem _glowParticles;      // Particle system for the card glow effect
    private Material originalCardMaterial;      // Original material for the card

    [Space(10)]
    [Header("Testing variables")]
    public Animator animator;       // Our animator component
    [SerializeField] private float _cardFadeOutDuration = 1f;       // How long the pre-dealt card takes to fade before the deal
    [SerializeField] private Color _cardFadeColor = new Color(1f, 1f, 1f, 1f);       // The guide card color before it fades
    [SerializeField] private Color _cardFadeOutColor = new Color(0.2f, 0.2f, 0.2f, 1f);    // The guide card color after it fades

    [SerializeField] private float _sheenDur = 1f;          // Duration of the sheen going across the card
    [ExposedMethodAttribute("SheenEffect")]
    public string TestSheen = "Test Sheen Effect";      // Test button
    [ExposedMethodAttribute("CardGlow")]
    public string TestGlow = "Test Card Glow";      // Test button

    public Sprite CardBack;     // The Sprite for the back of the card

    private Material mat;       // Our HandCard's material
    private CardDescriptor _card;     // Our private Card member


    public bool IsPlayers;            // Is the HandCard objects belonging to the player? If not, it belongs to the CPU
    public bool IsFaceUp = false;      // Is the card already face-up?

    public PlayArea3D playArea;

    public CardDescriptor Card
    {
        get
        {
            return _card;
        }
        set
        {
            _card = value;
            SetCardFront(_card == null ? null : _card.Sprite);
        }
    }

    public bool IsFacingUp
    {
        get
        {
            // Reads layer 0 only; the tilt layers 1 and 2 do not affect this check.
            return animator.GetCurrentAnimatorStateInfo(0).IsName("FaceUp");
        }
    }

    /// <summary>
    /// Used when we don't have a click callback
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    private static bool EmptyCallback(CardDescriptor obj)
    {
        return true;
    }

    private void OnCardsBecamePlayable()
    {
        if (IsPlayers)
        {
            // Only the player's cards glow when play opens, but every card stops glowing when it
            // closes.
            _glowParticles.Play();
            cardRenderer.material = originalCardMaterial;
        }
    }

    private void OnCardsBecameUnplayable()
    {
        _glowParticles.Stop();
    }

    private void OnDrawGizmos()
    {
        if (_boxCol && IsPlayers && IsFaceUp)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireCube(transform.position + new Vector3(0, 0, 0.02f), _boxCol.transform.localScale);
        }
    }

    private void Update()
    {
        if (_mouseDown) MouseOver();
    }

    /// <summary>
    /// Set the card front
    /// </summary>
    /// <param name="img">The Sprite to set the front of the card to</param>
    void SetCardFront(Sprite img)
    {
        // A null sprite falls back to the default front. Note that mat is used here before the
        // null check below.
        if (!img)
        {
            mat.SetTexture("_MainTex", _defaultCardFront.texture);
            return;
        }

        if (!mat)
        {
            Debug.Log("No mat!");
            return;
        }
        mat.SetTexture("_MainTex", img.texture);
    }

    /// <summary>
    /// Sets the back of the card
    /// </summary>
    /// <param name="img">The Sprite to set the back of the card to</param>
    public void SetCardBack(Sprite img)
    {
        mat.SetTexture("_ReverseTex", img.texture);
    }

    /// <summary>
    /// Fades the selected card away to grey
    /// Also hides the hovering card
    /// Called by Unity when the card is clicked
    /// </summary>
    public void CardDown()
    {
        // Return if the card is not playable or is already pressed
        if (!IsPlayers || !IsFacingUp || _mouseDown)
        {
            // Ignores presses on opponent cards, on face-down cards, and repeat presses while one
            // is still held.
            return;
        }

        // Set mouse down
        _mouseDown = true;
        ButtonAudio.AudioSource.PlayOneShot(cardTappedAudioClip);
    }

    /// <summary>
    /// Manipulate the axis' of the cards vertex shading
    /// With respect to the mouse
    /// </summary>
    private void MouseOver()
    {
        // Get the difference in positions between the object's and mouse position
        Vector2 pos1 = Input.mousePosition.XY();    // Get the X and Y of the mouse position
        // Both points are in screen pixels, so their difference scales the tilt by the pointer's
        // distance from the card.
        Vector2 pos2 = playArea.UICam().WorldToScreenPoint(t.position).XY();

        // Factor the animator posiitons for the tilt
        animator.SetLayerWeight(1, 0.75f);
        // The tilt layers are weighted 0.75 and 0.25 while held, and CardRelease resets both to 0.
        animator.SetLayerWeight(2, 0.25f);

        // For example, a pointer 40 px left of the card gives a TiltX of 2.
        cardAngle = (pos2 - pos1) * 0.05f;

        animator.SetFloat("TiltX", cardAngle.x);
        animator.SetFloat("TiltY", cardAngle.y);

        // Restart the coroutine if it has already been started
        if (_cardDownCo != null)
        {
            StopCoroutine(_cardDownCo);
        }
        // This runs every frame while the card is held, so the tilt coroutine restarts each frame
        // from the current animator values toward the latest cardAngle.
        _cardDownCo = StartCoroutine(CardFlashDown());
    }

    /// <summary>
    /// Fades the selected card away from grey to back
    /// Reveal the card hovering
    /// Called by Unity when the card is clicked and released
    /// </summary>
    public void CardUpBtn()
    {
        // Only a press accepted by CardDown can report a card; the callback's bool result is
        // ignored.
        if (!_mouseDown) return;

        // Call the clickCallback
        _clickCallback(Card);

        // Start fading; a press released before any Update has no tilt coroutine to stop
        if (_cardDownCo != null) StopCoroutine(_cardDownCo);
        StartCoroutine(CardRelease());
    }

    /// <summary>
    /// Used when the card is released, outside the bounds of the trigger
    /// </summary>
    public void CardUp()
    {
        if (!_mouseDown) return;
        if (_cardDownCo != null) StopCoroutine(_cardDownCo);
        StartCoroutine(CardRelease());
    }

    /// <summary>
    /// Fades the card to grey and rotates the card towards the mouse
    /// for a parallax effect
    /// </summary>
    /// <returns>None</returns>
    IEnumerator CardFlashDown()
    {
        float timer = 0; // Timer for moving the effects
        float curTiltX = animator.GetFloat("TiltX");    // The current X tilt
        float curTiltY = animator.GetFloat("TiltY");    // The current Y tilt
        float curMoveBack = animator.GetFloat("MoveBack"); // The amount the card's position moves back

        // With _cardFadeDuration at 0 or below, the loop never runs and no tilt is applied.
        while (timer < _cardFadeDuration)
        {
            timer += Time.deltaTime;

            // Set our card color to the fade color
            mat.color = _cardFadeColor;
            Vector2 angleLerp = Vector2.Lerp(new Vector2(curTiltX, curTiltY), cardAngle, _cardAngleCurve.Evaluate(timer / _cardFadeDuration));

            animator.SetFloat("MoveBack", Mathf.Lerp(curMoveBack, 1f, _cardPushBackCurve.Evaluate(timer / _cardFadeDuration)));

            animator.SetFloat("TiltX", angleLerp.x);
            animator.SetFloat("TiltY", angleLerp.y);
            yield return null;
        }
        
    }

    /// <summary>
    /// Fades the grey card up to the original color
    /// Rotates the card back to zero if the mouse has moved back on the also
    /// </summary>
    /// <returns>None</returns>
    IEnumerator CardRelease()
    {
        // Cleared at the start, so Update stops restarting CardFlashDown and a new press can begin
        // during the release.
        _mouseDown = false;
        float timer = 0;

        // Get the local rotation
        float curTiltX = animator.GetFloat("TiltX");
        float curTiltY = animator.GetFloat("TiltY");
        float curMoveBack = animator.GetFloat("MoveBack");

        // Pick up the current color
        Color curCardColor = mat.color;

        while (timer < _cardFadeDuration)
        {
            timer += Time.deltaTime;


            // Lerp back towards the original color
            mat.color = Color.Lerp(curCardColor, cardDefaultColor, _cardFadeCurve.Evaluate(timer / _cardFadeDuration));

            // Lerp towards the original angles
            Vector2 angleLerp = Vector2.Lerp(cardAngle, Vector2.zero, _cardAngleCurve.Evaluate(timer / _cardFadeDuration));

            // Change the depth
            animator.SetFloat("TiltY", Mathf.Lerp(curTiltY, 0f, timer / _cardFadeDuration));
            animator.SetFloat("TiltX", Mathf.Lerp(curTiltX, 0f, timer / _cardFadeDuration));
            animator.SetFloat("MoveBack", Mathf.Lerp(curMoveBack, 0f, timer / _cardFadeDuration));
            yield return null;
        }
        // Snaps to exact rest values, because the last frame's timer ratio may fall short of 1.
        animator.SetFloat("TiltX", 0f);
        animator.SetFloat("TiltY", 0f);
        animator.SetFloat("MoveBack", 0f);

        // Reset the adjustment layer weights
        animator.SetLayerWeight(1, 0f);
        animator.SetLayerWeight(2, 0f);
    }

    /// <summary>
    /// Play the dust cloud when dealing
    /// Called by a passing event from the dealing animation clip
    /// </summary>
    /// <returns>None</returns>
    public void DoDealEffect()
    {
        // Get the particle system componant in the parent
        if (transform.parent.GetComponentInChildren<ParticleSystem>())
        {
            var system = transform.parent.GetComponentInChildren<ParticleSystem>();
            system.Play();
        }
    }

    public void SheenEffect()
    {
        StartCoroutine(DoSheen());
    }

    private IEnumerator DoSheen()
    {
        float timer = 0f;
        while (timer < _sheenDur)
        {
            timer += Time.deltaTime;

            // Moves the sheen texture from offset -1 to +1 across the card; at the halfway point
            // of _sheenDur it sits at 0.
            var sheenOffset = Vector2.Lerp(new Vector2(0, -1), new Vector2(0, 1), timer / _sheenDur);
            mat.SetTextureOffset("_SheenTex", sheenOffset);
            yield return null;
        }
    }

    public void CardGlow(float glowDuration)
    {
        StartCoroutine(DoCardGlow(glowDuration));
    }

    private IEnumerator DoCardGlow(float glowDuration)
    {
        float timer = 0f;
        _glowParticles.Play();
        while (timer < glowDuration)
        {
            timer += Time.deltaTime;
            // Shrinks the glow from size 2.1 to 0 along the fade curve. The particles keep playing
            // afterwards.
            _glowParticles.startSize = Mathf.Lerp(2.1f, 0f, _cardFadeCurve.Evaluate(timer / glowDuration));
            yield return null;
        }
    }

    public void ResetRotation()
    {
        if (t.localRotation != Quaternion.identity)
        {
            t.localRotation = Quaternion.identity;
        }
    }

    public void FadeOutCard(bool isFadeDown)
    {
        StartCoroutine(DoFadeOutCard(isFadeDown));
    }

    private IEnumerator DoFadeOutCard(bool isFadeDown)
    {
        float timer = 0f;

        Color curCol = mat.color;

        while (timer < _cardFadeOutDuration)
        {
            // Yields before the first step so the color begins from curCol. The end value is set
            // exactly after the loop.
            yield return null;

            Color newCol;
            if (isFadeDown)
            {
                newCol = Color.Lerp(curCol, _cardFadeOutColor, timer / _cardFadeOutDuration);
            }
            else
            {
                newCol = Color.Lerp(curCol, cardDefaultColor, timer / _cardFadeOutDuration);
            }
            mat.color = newCol;

            timer += Time.deltaTime;
        }

        // Guarantees the target color, whatever the frame timing or a duration of zero.
        mat.color = isFadeDown ? _cardFadeOutColor : cardDefaultColor;
    }

}
