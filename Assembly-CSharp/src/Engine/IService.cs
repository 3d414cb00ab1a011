namespace Engine
{
    /// <summary>
    /// Marks a long-lived object that offers a service to the rest of the code.
    /// </summary>
    public interface IService
    {
    }

    /// <summary>
    /// Marks a service that belongs to the game itself rather than to a platform.
    /// </summary>
    public interface IGameService
    {
    }
}
