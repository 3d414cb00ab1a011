using UnityEngine;

namespace Engine.Input
{
    /// <summary>
    /// The sampled value of a one-dimensional axis.
    /// </summary>
    public struct AxisState
    {
        public float Value;
    }

    /// <summary>
    /// The sampled value of a two-dimensional axis.
    /// </summary>
    public struct Axis2DState
    {
        public Vector2 Value;
    }
}
