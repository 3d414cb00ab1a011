// Stand-in for Unity's KeyCode enum (not the engine; just enough for the game's scripts to run)
namespace UnityEngine
{
    /// <summary>
    /// The keys the game's scripts and tests name, with Unity's values (printable keys at their ASCII codes).
    /// </summary>
    public enum KeyCode
    {
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Space = 32,
        BackQuote = 96,
        A = 97,
        UpArrow = 273,
        DownArrow = 274
    }
}
