/*
 * Turns a pair of buttons into a one-dimensional axis whose value is -1, 0 or 1. Reading Value
 * samples first, while GetState returns whatever the last Sample stored.
 */
using Engine.Input;

public class ButtonAxis : InputMechanism, IInputAxis
{
	public ButtonAxis(IInputButton negative, IInputButton positive, bool invert=false)
	{
		m_negative = negative;
		m_positive = positive;

		Invert = invert;
	}
	
	public bool Invert { get; set; }

	public AxisState GetState
	{
		get	{ return m_currentState; }
	}

	public float Value
	{
		get
		{
			Sample();
			return m_currentState.Value;
		}
	}

	public override void Sample ()
	{
		// Only positive held gives 1, only negative gives -1, and both or neither give 0. Invert
		// flips the sign, so positive alone with Invert set gives -1.
		m_currentState.Value = (Invert ? - 1 : 1) * ((m_positive.IsPressed? 1 : 0) - (m_negative.IsPressed ? 1 : 0));
	}

	AxisState m_currentState;

	IInputButton m_negative;
	IInputButton m_positive;
}
