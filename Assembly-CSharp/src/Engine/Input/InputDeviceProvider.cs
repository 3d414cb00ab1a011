namespace Engine.Input
{
    /// <summary>
    /// Gives the devices one user reads, by the interface asked for (e.g. IKeyboard).
    /// </summary>
    public interface InputDeviceProvider
    {
        T Device<T>();
    }
}
