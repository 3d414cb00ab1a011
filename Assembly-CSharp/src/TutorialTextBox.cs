/*
 * Holds one tutorial message box whose position, size and text all come from three static tables
 * keyed by MessageType. Initialize must run before either property setter, since both setters use
 * the cached RectTransform, Text and CanvasGroup. FadeAlpha records the requested opacity, and the
 * Message setter reuses that stored value when a real message replaces None. While the message is
 * None, the box stays fully transparent whatever alpha is requested.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Message script that is displayed in the Tutorial
/// </summary>
public class TutorialTextBox : MonoBehaviour
{
    /// <summary>
    /// Messages for the textbox
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// None is the zero value, so a fresh component's _currentMessage starts as None; the
        /// setters use it to mean no visible message.
        /// </summary>
        None = 0,
        ReadyUp,
        FirstDeal,
        TwoJacks,
        TapToPlayFirstCard,
        ReplacementCards,
        TurnTimer,
        SwapCards,
        TapToPlaySecondCard,
        TapToPlayThirdCard,
        TapToPlayFourthCard,
        TapToPlayFifthCard,
        FullHouse1,
        FullHouse2
    }

    /// <summary>
    /// Every enum member gets an entry in all three tables. A new member must be added to each of
    /// them, or the Message setter throws KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<MessageType, Vector2> Positions;
    private static readonly Dictionary<MessageType, Vector2> Sizes;
    private static readonly Dictionary<MessageType, string> Texts;

    private RectTransform _transform;
    private Text _label;
    private CanvasGroup _group;

    /// <summary>
    /// Holds the last requested opacity, even while the box is hidden.
    /// </summary>
    private float _alpha;
    private MessageType _currentMessage;

    /// <summary>
    /// Static constructor
    /// Populates the dictionaries with the messages and various data
    /// </summary>
    static TutorialTextBox()
    {
        Positions = new Dictionary<MessageType, Vector2>();
        Sizes = new Dictionary<MessageType, Vector2>();
        Texts = new Dictionary<MessageType, string>();

        // Dictionary.Add throws on a duplicate key, so each member may be added only once per
        // table.
        Positions.Add(MessageType.None, Vector2.zero);
        Sizes.Add(MessageType.None, Vector2.zero);
        Texts.Add(MessageType.None, "DEFAULT");

        Positions.Add(MessageType.ReadyUp, new Vector2(-75, -220));
        Sizes.Add(MessageType.ReadyUp, new Vector2(350, 100));
        Texts.Add(MessageType.ReadyUp, "TAP ABOVE TO START MATCH");

        Positions.Add(MessageType.FirstDeal, Vector2.zero);
        Sizes.Add(MessageType.FirstDeal, new Vector2(400, 200));
        Texts.Add(MessageType.FirstDeal, "EACH PLAYER IS DEALT 5 CARDS");

        Positions.Add(MessageType.TwoJacks, Vector2.zero);
        Sizes.Add(MessageType.TwoJacks, new Vector2(400, 200));
        Texts.Add(MessageType.TwoJacks, "YOU HAVE TWO JACKS LET'S TRY AND MAKE A PAIR");

        Positions.Add(MessageType.TapToPlayFirstCard, Vector2.zero);
        Sizes.Add(MessageType.TapToPlayFirstCard, new Vector2(400, 200));
        Texts.Add(MessageType.TapToPlayFirstCard, "TAP THE JACK OF HEARTS TO ADD IT TO YOUR HAND");

        Positions.Add(MessageType.ReplacementCards, Vector2.zero);
        Sizes.Add(MessageType.ReplacementCards, new Vector2(400, 200));
        Texts.Add(MessageType.ReplacementCards, "ONCE YOU HAVE TAKEN A CARD FROM THE DECK, IT IS REPLACED");

        Positions.Add(MessageType.TurnTimer, Vector2.zero);
        Sizes.Add(MessageType.TurnTimer, new Vector2(400, 200));
        Texts.Add(MessageType.TurnTimer, "YOUR CARDS ARE NOW LOCKED, WAIT FOR THE TURN TO END");

        Positions.Add(MessageType.SwapCards, Vector2.zero);
        Sizes.Add(MessageType.SwapCards, new Vector2(400, 200));
        Texts.Add(MessageType.SwapCards, "AT THE END OF THE TURN YOU AND YOUR OPPONENT SWAP HANDS");

        Positions.Add(MessageType.TapToPlaySecondCard, Vector2.zero);
        Sizes.Add(MessageType.TapToPlaySecondCard, new Vector2(400, 200));
        Texts.Add(MessageType.TapToPlaySecondCard, "YOU CAN'T MAKE A PAIR YET, LET'S PICK THE HIGHEST CARD");

        Positions.Add(MessageType.TapToPlayThirdCard, Vector2.zero);
        Sizes.Add(MessageType.TapToPlayThirdCard, new Vector2(400, 200));
        Texts.Add(MessageType.TapToPlayThirdCard, "GOOD, YOUR OPPONENT DIDN'T PICK THE JACK! TAP TO PICK IT UP AND MAKE A PAIR");

        Positions.Add(MessageType.TapToPlayFourthCard, Vector2.zero);
        Sizes.Add(MessageType.TapToPlayFourthCard, new Vector2(400, 200));
        Texts.Add(MessageType.TapToPlayFourthCard, "PICK THIS ACE TO UPGRADE YOUR HAND TO TWO PAIRS");

        Positions.Add(MessageType.TapToPlayFifthCard, Vector2.zero);
        Sizes.Add(MessageType.TapToPlayFifthCard, new Vector2(400, 200));
        Texts.Add(MessageType.TapToPlayFifthCard, "YOU'RE IN LUCK! PICK YOUR THIRD JACK");

        Positions.Add(MessageType.FullHouse1, Vector2.zero);
        Sizes.Add(MessageType.FullHouse1, new Vector2(400, 200));
        Texts.Add(MessageType.FullHouse1, "YOU NOW HAVE THREE OF A KIND AND A PAIR");

        Positions.Add(MessageType.FullHouse2, Vector2.zero);
        Sizes.Add(MessageType.FullHouse2, new Vector2(400, 200));
        Texts.Add(MessageType.FullHouse2, "IT'S AN EVEN STRONGER HAND, IT'S CALLED A \"FULL HOUSE\"");
    }

    /// <summary>
    /// Initialize this script
    /// </summary>
    public void Initialize()
    {
        _transform = (RectTransform)transform;
        _label = GetComponentInChildren<Text>();
        _group = GetComponent<CanvasGroup>();

        // The message is already None here, so this only applies None's zero position and size and
        // its "DEFAULT" text; it does not fade anything in.
        _group.alpha = _alpha = 0;
        Message = MessageType.None;

        // With raycasts blocked off, the box does not capture pointer input meant for objects
        // behind it.
        _group.interactable = false;
        _group.blocksRaycasts = false;
    }

    /// <summary>
    /// Sets the current message
    /// </summary>
    public MessageType Message
    {
        set
        {
            // This is true only on a change from None to a real message.
            var fadeIn = _currentMessage == MessageType.None && value != MessageType.None;

            _currentMessage = value;

            // This reapplies the stored alpha now that a message can show. For example, if
            // FadeAlpha = 0.8 is set while the message is None, the group alpha stays 0; setting
            // Message = ReadyUp then makes it 0.8.
            if (fadeIn)
            {
                FadeAlpha = _alpha;
            }

            // Every message except ReadyUp uses a zero anchored position. ReadyUp is offset to
            // (-75, -220) with a 350×100 size.
            _transform.anchoredPosition = Positions[value];
            _transform.sizeDelta = Sizes[value];
            _label.text = Texts[value];
        }
    }

    /// <summary>
    /// Sets the component's alpha if it's applicable to be displayed
    /// </summary>
    public float FadeAlpha
    {
        set
        {
            _alpha = value;
            // This forces the box invisible while the message is None but still keeps the value in
            // _alpha for later.
            _group.alpha = (_currentMessage == MessageType.None) ? 0 : value;
        }
    }
}
