using Engine.Input.Devices;
using Engine.Input.Devices.Mechanisms;
using UnityEngine;

namespace Engine.Input
{
    public interface IInputContext
    {
        IKeyboard Keyboard { get; }
    }

    /// <summary>
    /// The devices as one part of the game sees them: while any criterion fails, no key is down
    /// and no text is typed.
    /// </summary>
    public class InputContext : Context, IInputContext
    {
        private readonly InputDeviceProvider m_deviceProvider;
        private readonly IKeyboard m_keyboard;

        /// <summary>
        /// Reads the raw devices (<see cref="InputDevices"/>).
        /// </summary>
        public InputContext()
        {
            m_keyboard = new ContextKeyboard(this);
        }

        protected InputContext(InputDeviceProvider deviceProvider, CriteriaPredicate criteria)
            : this()
        {
            m_deviceProvider = deviceProvider;
            AddCriteria(criteria);
        }

        public IKeyboard Keyboard
        {
            get { return m_keyboard; }
        }

        private IKeyboard DeviceKeyboard
        {
            get { return m_deviceProvider != null ? m_deviceProvider.Device<IKeyboard>() : InputDevices.Keyboard; }
        }

        /// <summary>
        /// The device's keyboard, passed through only while the context is active.
        /// </summary>
        private class ContextKeyboard : IKeyboard
        {
            private readonly InputContext m_context;

            public ContextKeyboard(InputContext context)
            {
                m_context = context;
            }

            public string inputString
            {
                get { return m_context.IsActive ? m_context.DeviceKeyboard.inputString : string.Empty; }
            }

            public IInputButton Key(KeyCode key)
            {
                IInputButton deviceKey = m_context.DeviceKeyboard.Key(key);
                return new Button(() => m_context.IsActive && deviceKey.IsPressed,
                                  () => m_context.IsActive && deviceKey.JustPressed);
            }
        }
    }

    /// <summary>
    /// A context whose actions are the values of TActions.
    /// </summary>
    public class InputContext<TActions> : InputContext where TActions : struct
    {
        public InputContext(InputDeviceProvider deviceProvider, CriteriaPredicate criteria)
            : base(deviceProvider, criteria)
        {
        }
    }
}
