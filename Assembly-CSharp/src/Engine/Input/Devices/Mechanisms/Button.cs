using System;

namespace Engine.Input.Devices.Mechanisms
{
    /// <summary>
    /// A button read from two queries: whether it is down, and whether it went down this frame.
    /// A button made without them is bound to nothing and never pressed.
    /// </summary>
    public class Button : IInputButton
    {
        private readonly Func<bool> m_isDown;
        private readonly Func<bool> m_wentDown;

        public Button()
        {
        }

        public Button(Func<bool> isDown, Func<bool> wentDown)
        {
            m_isDown = isDown;
            m_wentDown = wentDown;
        }

        public bool IsPressed
        {
            get { return m_isDown != null && m_isDown(); }
        }

        public bool JustPressed
        {
            get { return m_wentDown != null && m_wentDown(); }
        }

        public bool IsHeld
        {
            get { return IsPressed && !JustPressed; }
        }
    }
}
