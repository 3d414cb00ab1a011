namespace Engine.Input
{
    /// <summary>
    /// Decides whether a button counts as performing, for example just pressed.
    /// </summary>
    public delegate bool QueryInputButton(IInputButton button);

    /// <summary>
    /// Something the user does with the input, checked each time it is read.
    /// </summary>
    public abstract class InputOperation
    {
        public abstract bool IsPerforming { get; }
    }
}
