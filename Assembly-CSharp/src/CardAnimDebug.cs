/*
 * Drives card animations on a PlayArea3D on the same GameObject for manual testing. Each exposed
 * string field is tagged with the name of one method below. Those methods call deal, hand-swap and
 * flip operations on the controller's player and opponent hands, and dealing runs as a coroutine
 * that spaces the deals over time. Every method relies on Start having cached the controller
 * first.
 */
using UnityEngine;
using System.Collections;
using DebugMenuUtils;

public class CardAnimDebug : MonoBehaviour
{

    /// <summary>
    /// Null if no PlayArea3D is on this GameObject or before Start runs, and every method below
    /// would then throw.
    /// </summary>
    private PlayArea3D controller;

	[ExposedMethod("DealCards")]
    public string Deal = "Deal cards";

	[ExposedMethod("CollapseCards")]
    public string Collapse = "Collapse cards";

	[ExposedMethod("RevealCards")]
    public string Reveal = "Reveal cards";

    [ExposedMethod("FlipCardsUp")]
    public string FlipUp = "Flip cards up";

    [ExposedMethod("FlipCardsDown")]
    public string FlipDown = "Flip cards down";

    [ExposedMethod("SwapHands")]
    public string HandSwap = "Swap Hands";

    void Start()
    {
        controller = GetComponent<PlayArea3D>();
    }

    void DealCards() //method called by debug menu
    {
        // Initialize finishes before StartCoroutine, whose body runs up to its first yield at
        // once, so player card 0 is dealt within this same call.
        controller.Initialize(null);
        StartCoroutine(DoDealCards());
    }

    /// <summary>
    /// Five rounds, player then opponent, each deal 0.1 s apart, so about 1 s in total. Player card
    /// cardIndex uses descriptor id cardIndex (0–4); opponent cards get none.
    /// </summary>
    public IEnumerator DoDealCards()
    {
        int cardIndex = 0;
        int cardCount = 5;
        while (cardIndex < cardCount)
        {
            CardDescriptor c = CardDescriptor.GetCardById(cardIndex);
            controller._playerHand.DealCard(cardIndex, true, null, c);
            yield return new WaitForSeconds(PlayArea3D.CardDealInterval);
            controller._opponentHand.DealCard(cardIndex, false, null, null);
            yield return new WaitForSeconds(PlayArea3D.CardDealInterval); // pause between each deal
            cardIndex++;
        }
    }

	public void CollapseCards()
    {
        // Calls each hand's method five times, alternating player then opponent, and the other
        // bulk methods below repeat this pattern.
        for (int a = 0; a < 5; a++)
        {
            controller._playerHand.StartHandSwap();
            controller._opponentHand.StartHandSwap();
        }
    }

	public void RevealCards()
	{
        for (int a = 0; a < 5; a++)
        {
            controller._playerHand.FinishHandSwap();
            controller._opponentHand.FinishHandSwap();
        }

	}
    public void FlipCardsUp()
    {
        for (int a = 0; a < 5; a++)
        {
            controller._playerHand.FlipAllCardsUp();
            controller._opponentHand.FlipAllCardsUp();
        }
    }

    public void FlipCardsDown()
    {
        for (int a = 0; a < 5; a++)
        {
            controller._playerHand.FlipAllCardsDown();
            controller._opponentHand.FlipAllCardsDown();
        }
    }

    public void SwapHands()
    {
        controller.EndTurnThenSwapCards(null);
    }
}
