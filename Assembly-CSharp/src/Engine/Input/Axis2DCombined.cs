/*
 * Combines two one-dimensional axes into a 2D axis. Sample reads the horizontal axis into x and
 * the vertical axis into y. X, Y, Value and GetState all return that stored sample without
 * resampling.
 */
namespace Engine.Input
{
	using UnityEngine;

	/// <summary>
	/// Samples two axis and combines them into an <see cref="IInputAxis2D"/>.
	/// </summary>
	class Axis2DCombined : InputMechanism, IInputAxis2D
	{
		public Axis2DCombined(IInputAxis horizontal, IInputAxis vertical)
		{
			m_horizontal = horizontal;
			m_vertical = vertical;
		}

		public float X
		{
			get	{ return Value.x; }
		}

		public float Y
		{
			get { return Value.y; }
		}

		public Vector2 Value
		{
			get { return m_currentState.Value; }
		}

		public Axis2DState GetState
		{
			get { return m_currentState; }
		}


		public override void Sample()
		{
			base.Sample();

			// Reads each source's Value; a ButtonAxis source samples itself on that read, so its
			// contribution is current.
			m_currentState.Value.x = m_horizontal.Value;
			m_currentState.Value.y = m_vertical.Value;
		}

		Axis2DState m_currentState;
		IInputAxis m_horizontal;
		IInputAxis m_vertical;
	}
}
