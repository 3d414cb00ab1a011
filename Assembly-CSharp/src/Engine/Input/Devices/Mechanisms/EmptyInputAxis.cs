using UnityEngine;

namespace Engine.Input.Devices.Mechanisms
{
    /// <summary>
    /// An axis bound to nothing: always at rest.
    /// </summary>
    public class EmptyInputAxis : IInputAxis
    {
        public float Value
        {
            get { return 0f; }
        }
    }

    /// <summary>
    /// A two-dimensional axis bound to nothing: always at rest.
    /// </summary>
    public class EmptyInputAxis2D : IInputAxis2D
    {
        public float X
        {
            get { return Value.x; }
        }

        public float Y
        {
            get { return Value.y; }
        }

        public Vector2 Value
        {
            get { return Vector2.zero; }
        }
    }
}
