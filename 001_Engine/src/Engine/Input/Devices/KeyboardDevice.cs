using Engine.Input.Devices.Mechanisms;
using UnityEngine;

namespace Engine.Input.Devices
{
    /// <summary>
    /// The engine's keyboard as it stands this frame.
    /// </summary>
    public class KeyboardDevice : InputDevice, IKeyboard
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
