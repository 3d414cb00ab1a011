/// <summary>
/// Receives the events of a Match: the deal, each swap of hands, each play and the end.
/// </summary>
public interface MatchListener
{
    void OnDeal(CardDescriptor[] playerHand);

    void OnSwap(CardDescriptor[] playerHand);

    void OnMatchEnd(CardDescriptor[] playerHopper, CardDescriptor[] opponentHopper);

    void OnLocalPlayerPlayedCard(CardDescriptor played, CardDescriptor replacement);

    void OnOpponentPlayedCard();
}
