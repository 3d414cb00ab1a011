namespace Engine.Input.Devices.XBox360
{
    /// <summary>
    /// An Xbox 360 controller, the device its mappings bind actions to.
    /// </summary>
    public interface IXbox360Gamepad
    {
    }

    public enum Button
    {
    }

    public enum Axis
    {
    }
}
