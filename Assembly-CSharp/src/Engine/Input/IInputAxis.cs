/*
 * Read-only views of axis values, in one and two dimensions.
 */
using UnityEngine;

namespace Engine.Input
{
    public interface IInputAxis
    {
        float Value { get; }
    }

    public interface IInputAxis2D
    {
        float X { get; }

        float Y { get; }

        Vector2 Value { get; }
    }
}
