using Engine.Input.Devices;

namespace Engine.Input
{
    /// <summary>
    /// The raw devices, seen without any context's criteria.
    /// </summary>
    public static class InputDevices
    {
        private static readonly IKeyboard s_keyboard = new KeyboardDevice();

        public static IKeyboard Keyboard
        {
            get { return s_keyboard; }
        }
    }
}
