namespace Engine.Input.Devices
{
    /// <summary>
    /// Base of the devices an <see cref="InputDeviceProvider"/> hands out.
    /// </summary>
    public abstract class InputDevice
    {
    }
}
