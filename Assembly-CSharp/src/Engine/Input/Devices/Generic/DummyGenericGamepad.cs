/*
 * Gamepad that reports itself as disconnected. Every button lookup returns the same single Button
 * instance, and every axis lookup returns one of two empty axes. AnyButton always returns false
 * without running the predicate.
 */
using Engine.Input.Devices;
using Engine.Input.Devices.Mechanisms;
using System;

namespace Engine.Input.Devices.Generic
{
	public class DummyGenericGamepad : InputDevice, IGenericConsoleGamepad
	{
		public bool AnyButton(Predicate<IInputButton> query)
		{
			return false;
		}

		/// <summary>
		/// The requested button id is ignored, so any state on the returned Button is shared by
		/// every id.
		/// </summary>
		public IInputButton Button(Buttons button)
		{
			return m_dummyButton;
		}
		
		public IInputAxis Axis1D(Axis1D button)
		{
			return m_dummyAxis1D;
		}

		public IInputAxis2D Axis2D(Axis2D button)
		{
			return m_dummyAxis2D;
		}

		public bool IsConnected
		{
			get { return false; }
		}

		Button m_dummyButton = new Button();

		EmptyInputAxis m_dummyAxis1D = new EmptyInputAxis();

		EmptyInputAxis2D m_dummyAxis2D = new EmptyInputAxis2D();
	}
}
