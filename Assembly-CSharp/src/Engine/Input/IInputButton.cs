namespace Engine.Input
{
    /// <summary>
    /// A button's state for the current frame.
    /// </summary>
    public interface IInputButton
    {
        /// <summary>
        /// Down this frame.
        /// </summary>
        bool IsPressed { get; }

        /// <summary>
        /// Went down this frame.
        /// </summary>
        bool JustPressed { get; }

        /// <summary>
        /// Down this frame and already down before it.
        /// </summary>
        bool IsHeld { get; }
    }
}
