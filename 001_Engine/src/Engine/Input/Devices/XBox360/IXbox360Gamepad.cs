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
        A,
        B,
        X,
        Y,
        LeftBumper,
        RightBumper,
        LeftStick,
        RightStick,
        Back,
        Start,
        DPadUp,
        DPadDown,
        DPadLeft,
        DPadRight,
    }

    public enum Axis
    {
        LeftStickX,
        LeftStickY,
        RightStickX,
        RightStickY,
        LeftTrigger,
        RightTrigger,
    }
}
