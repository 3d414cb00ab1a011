namespace Engine.Messaging
{
    /// <summary>
    /// A message broadcast through the game's signal hub; states pick handlers by its runtime type.
    /// </summary>
    public interface ISignal
    {
    }
}
