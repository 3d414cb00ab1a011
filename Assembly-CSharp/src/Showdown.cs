using UnityEngine;

/// <summary>
/// The scene's one holder of game settings: the cameras that show a match (off at the menu), the
/// length of a turn and the game's sounds.
/// </summary>
public class Showdown : MonoBehaviour
{
    public static Showdown Instance { get; private set; }

    public Camera[] sceneCameras;
    /// <summary>
    /// Seconds a player has to play each turn.
    /// </summary>
    public float TurnDuration;
    public GameSounds Sounds;

    private void Awake()
    {
        Instance = this;
    }
}
