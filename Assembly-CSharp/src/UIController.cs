/// <summary>
/// The in-game UI as the match sees it: it is told what happens and animates it.
/// </summary>
public interface UIController
{
    void Initialize(UIListener listener);

    void OnMatchFound();

    void OnLocalPlayerClickedReady();

    void OnOpponentClickedReady();

    void OnDeal(CardDescriptor[] cards);

    void OnCardPlayed(CardDescriptor cardPlayed, CardDescriptor replacementCard);

    void OnOpponentPlayedCard();

    void SwapCards(CardDescriptor[] newLocalPlayerCards);

    void OnMatchEnd(MatchResult result);

    void OnExit();

    AnimationState CurrentAnimationState { get; }

    bool HasFinishedAnimatingLocalPlayerReplacementDealForTurn(int turn);

    bool HasFinishedAnimatingOpponentReplacementDealForTurn(int turn);
}
