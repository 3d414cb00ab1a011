using Engine.Input.Devices;
using Engine.Input.Devices.Mechanisms;
using UnityEngine;

namespace Engine.Input
{
    /// <summary>
    /// The raw devices, seen without any context's criteria.
    /// </summary>
    public static class InputDevices
    {
        public static readonly IKeyboard Keyboard = new RawKeyboard();

        /// <summary>
        /// The engine's keyboard as it stands this frame.
        /// </summary>
        private class RawKeyboard : IKeyboard
        {
            public string inputString
            {
                get { return UnityEngine.Input.inputString; }
            }

            public IInputButton Key(KeyCode key)
            {
                return new Button(() => UnityEngine.Input.GetKey(key), () => UnityEngine.Input.GetKeyDown(key));
            }
        }
    }
}
