using UnityEngine;

namespace Engine.Input.Devices
{
    public interface IKeyboard
    {
        /// <summary>
        /// The text typed this frame ("\b" for backspace, "\n" or "\r" for enter).
        /// </summary>
        string inputString { get; }

        IInputButton Key(KeyCode key);
    }
}
