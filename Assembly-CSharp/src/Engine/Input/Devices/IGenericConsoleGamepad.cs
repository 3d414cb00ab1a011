using System;

namespace Engine.Input.Devices
{
    /// <summary>
    /// A console gamepad seen through the layout common to all of them.
    /// </summary>
    public interface IGenericConsoleGamepad
    {
        bool AnyButton(Predicate<IInputButton> query);

        IInputButton Button(Buttons button);

        IInputAxis Axis1D(Axis1D axis);

        IInputAxis2D Axis2D(Axis2D axis);

        bool IsConnected { get; }
    }

    public enum Buttons
    {
        FaceDown,
    }

    public enum Axis1D
    {
        LeftTrigger,
    }

    public enum Axis2D
    {
        LeftStick,
    }
}
