/*
 * Holds up to five 3D cards of one hand, one per child CardSlot, and sets their animator
 * parameters for dealing, flipping, owner changes, swapping and highlighting. Pulling a card,
 * either a given one or a random one, leaves a null gap, and the next replacement deal fills it.
 * Flip routines stagger the cards by short random delays and play one sound at the end.
 */
using System;
using UnityEngine;

public class Pile : MonoBehaviour
{
    /// <summary>
    /// Replaced in Start by the CardSlot components under this object; slot i holds handCards[i].
    /// </summary>
    private CardSlot[] slot = new CardSlot[5];
    [SerializeField] private GameObject _3DCard;
    
    [NonSerialized]
    public ParticleSystem[] dustCloud = new ParticleSystem[5];

    [SerializeField]
    private AudioSource audioSource;

    [SerializeField]
    private AudioClip[] dealCardAudioClips;
    [SerializeField]
    private AudioClip[] flipCardAudioClips;
    [SerializeField]
    private AudioClip[] passCardAudioClips;

    /// <summary>
    /// handCards[i] is null for an empty slot. CardsInPile returns this same array, so callers see
    /// the gaps and any later changes.
    /// </summary>
    private HandCard[] handCards = new HandCard[5];
    public HandCard[] CardsInPile { get { return handCards; } }

    /// <summary>
    /// False if any slot is empty or any card faces down.
    /// </summary>
    public bool AllCardsUp
    {
        get
        {
            foreach (var card in handCards)
            {
                if (card == null || !card.IsFacingUp)
                {
                    return false;
                }
            }
            return true;
        }
    }

    void Start()
    {
        slot = this.GetComponentsInChildren<CardSlot>();
        for (int i = 0; i < slot.Length; i++)
        {
            dustCloud[i] = slot[i].GetComponentInChildren<ParticleSystem>();
        }
    }

    /// <summary>
    /// Destroys any card already in the slot, with a warning. The new card is parented to the slot
    /// and given the click callback and the scene's PlayArea3D. Its animator gets the slot index,
    /// the owner, and whether it starts flipped, which is true for cards that are not the player's.
    /// </summary>
    public void InstantiateAndAnimateCardIn(int id, CardDescriptor card, bool isPlayers, Func<CardDescriptor, bool> clickCallback)
    {
        if (handCards[id] != null)
        {
            Debug.LogWarning("Instantiating card but there is a card in slot " + id + "!");
            Destroy(handCards[id].gameObject);
        }
        GameObject cardGO = Instantiate(_3DCard, this.slot[id].transform.position, Quaternion.identity) as GameObject;
        cardGO.transform.parent = slot[id].transform;
        handCards[id] = cardGO.GetComponent<HandCard>();
        handCards[id].Initialize(clickCallback);

        handCards[id].playArea = FindObjectOfType(typeof(PlayArea3D)) as PlayArea3D;
        handCards[id].Card = card;
        handCards[id].animator.SetBool("IsDealt", true);
        handCards[id].animator.SetFloat("CardID", id);
        float handType = isPlayers ? 1f : 0f;
        handCards[id].animator.SetFloat("IsPlayers", handType);
        // IsPlayers is set true for the player's pile, matching the animator float, which is 1 for
        // the player, as in ChangeHandOwner.
        handCards[id].IsPlayers = isPlayers;
        handCards[id].animator.SetBool("StartsFlipped", !isPlayers);

        if (audioSource != null && dealCardAudioClips.Length > 0)
        {
            audioSource.PlayOneShot(dealCardAudioClips.PickRandom());
        }
    }

    /// <summary>
    /// Picks any of the five slots, so the result is null if that slot was empty; the slot is null
    /// afterwards either way.
    /// </summary>
    public HandCard PullRandomCardFromPile()
    {
        return PullCardFromPile(UnityEngine.Random.Range(0, handCards.Length));
    }

    private HandCard PullCardFromPile(int i)
    {
        HandCard result = handCards[i];
        handCards[i] = null;
        return result;
    }

    public HandCard PullCardFromPile (CardDescriptor card)
    {
        for (int i = 0; i < handCards.Length; ++i)
        {
            // Empty slots are skipped. Comparison uses CardDescriptor equality.
            if (handCards[i] != null && handCards[i].Card == card)
            {
                return PullCardFromPile(i);
            }
        }

        throw new Exception("Could not find card " + card + " in hand " + this);
    }

    /// <summary>
    /// Lists the slots in order between brackets, separated by ", ". It writes null for an empty
    /// slot and not-set for a card with no descriptor.
    /// </summary>
    public override string ToString()
    {
        var sb = new System.Text.StringBuilder();
        string separator = string.Empty;

        sb.Append('[');
        foreach (var c in handCards)
        {
            sb.Append(separator);
            if (c == null)
            {
                sb.Append("null");
            }
            else
            {
                sb.Append(c.Card == null ? "not-set" : c.Card.ToString());
            }
            separator = ", ";
        }
        sb.Append(']');
        return sb.ToString();
    }

    /// <summary>
    /// Creates a card only if the slot is empty, then sets its descriptor. A non-null card is
    /// turned face up; a null one leaves the card's facing unchanged.
    /// </summary>
    public void DealCard(int id, bool isPlayers, Func<CardDescriptor, bool> clickCallback, CardDescriptor card)
    {
        if (handCards[id] == null)
        {
            InstantiateAndAnimateCardIn(id, card, isPlayers, clickCallback);
        }
        handCards[id].Card = card;
        if (card != null)
        {
            handCards[id].animator.SetBool("IsFaceUp", true);
            handCards[id].IsFaceUp = true;
        }
    }

    /// <summary>
    /// Fills the first empty slot. Example: after the card in slot 2 is pulled, the replacement
    /// lands in slot 2, so the other cards keep their positions.
    /// </summary>
    public void DealReplacementCard(bool isPlayers, Func<CardDescriptor, bool> clickCallback, CardDescriptor card)
    {
        for(int i = 0; i < handCards.Length;i++)
        {
            if (handCards[i] == null)
            {
                DealCard(i, isPlayers, clickCallback, card);
                return;
            }
        }
        throw new Exception("Trying to deal replacement card but there are no slots");
    }

    public void FlipAllCardsDown()
    {
        StartCoroutine(DoFlip(false));
    }

    public void FlipAllCardsUp()
    {
        StartCoroutine(DoFlip(true));
    }

    public void FinalReveal()
    {
        StartCoroutine(DoFlip(true, true));
    }

    /// <summary>
    /// Walks the slots in order with a random pause of 0 to 0.1 s after each. Every slot must hold
    /// a card, since handCards[i] has no null check. The final reveal only sets IsRevealed; a
    /// face-down flip first zeroes animator layers 1 and 2.
    /// </summary>
    private System.Collections.IEnumerator DoFlip(bool dir, bool IsFinalReveal = false)
    {
        for (int i = 0; i < slot.Length; i++)
        {
            if (IsFinalReveal)
            {
                handCards[i].animator.SetBool("IsRevealed", IsFinalReveal);
            }
            else
            {
                if (!dir)
                {
                    handCards[i].animator.SetLayerWeight(1, 0f);
                    handCards[i].animator.SetLayerWeight(2, 0f);
                }
                handCards[i].animator.SetBool("IsFaceUp", dir);
                handCards[i].IsFaceUp = dir;
            }
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.1f));
        }
        if (audioSource != null && flipCardAudioClips.Length > 0)
        {
            audioSource.PlayOneShot(flipCardAudioClips.PickRandom());
        }
    }

    /// <summary>
    /// A null array clears every card's descriptor. Otherwise cards[i] goes to slot i, so every
    /// slot must hold a card and cards needs at least as many entries.
    /// </summary>
    public void SetCards(CardDescriptor[] cards)
    {
        if (cards == null)
        {
            foreach (var hc in handCards)
            {
                hc.Card = null;
            }
        }
        else
        {
            for (int i = 0; i < handCards.Length; ++i)
            {
                handCards[i].Card = cards[i];
            }
        }
    }

    /// <summary>
    /// Compares by reference; returns -1 if the card is not in this pile.
    /// </summary>
    public int IndexOf(HandCard card)
    {
        for (int i = 0; i < handCards.Length; i++)
        {
            if (card == handCards[i])
            {
                return i;
            }
        }
        return -1;
    }

    public void ChangeHandOwner(bool isPlayers)
    {
        // Here true maps to 1. A card dealt to the player's pile also gets 1 in
        // InstantiateAndAnimateCardIn.
        float handType = isPlayers ? 1f : 0f;
        foreach (HandCard hc in handCards)
        {
            hc.animator.SetFloat("IsPlayers", handType);
            hc.IsPlayers = isPlayers;
        }
    }

    /// <summary>
    /// Sets IsSwapping on every card and plays one pass sound; FinishHandSwap clears the flag
    /// again.
    /// </summary>
    public void StartHandSwap()
    {
        foreach (HandCard hc in handCards)
        {
            hc.animator.SetBool("IsSwapping", true);
        }
        
        if (audioSource != null && passCardAudioClips.Length > 0)
        {
            audioSource.PlayOneShot(passCardAudioClips.PickRandom());
        }
    }

    public void FinishHandSwap()
    {
        foreach (HandCard hc in handCards)
        {
            hc.animator.SetBool("IsSwapping", false);
        }
    }

    /// <summary>
    /// Destroys every card object and leaves all slots empty, so later deals instantiate new cards.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < handCards.Length; ++i)
        {
            if (handCards[i] != null)
            {
                Destroy(handCards[i].gameObject);
                handCards[i] = null;
            }
        }
    }

    /// <summary>
    /// Each card is checked against the scoring cards in order. A non-matching one calls
    /// FadeOutCard(true); a match calls FadeOutCard(false) and stops. A card's last call is false
    /// if it matches any scoring card, and true otherwise; with no scoring cards, no call is made.
    /// </summary>
    public void HighlightScoringCards(PokerHand ph)
    {
        Debug.Log("Showing scoring cards");
        foreach(HandCard card in this.CardsInPile)
        {
            foreach (CardDescriptor scoringCard in ph.ScoringCards)
            {
                if (card.Card == scoringCard)
                {
                    card.FadeOutCard(false);
                    break;
                }
                else
                    card.FadeOutCard(true);
            }
        }
    }
}
