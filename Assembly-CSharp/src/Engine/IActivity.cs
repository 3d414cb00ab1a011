namespace Engine
{
    /// <summary>
    /// Marks a screen state driven by a <see cref="UIController"/>.
    /// </summary>
    public interface IActivity
    {
    }
}
