/// <summary>
/// Hears the main menu's choices of game.
/// </summary>
public interface MainMenuListener
{
    void StartAiDuel();

    void StartDuel();

    void StartTutorialMatch();
}
