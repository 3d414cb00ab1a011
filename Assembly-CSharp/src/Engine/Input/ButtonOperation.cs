/*
 * Wraps a button and a query delegate into an input operation. The operation counts as performing
 * whenever the query returns true for that button, and the query is run fresh on each IsPerforming
 * read.
 */
using Engine.Input.Devices.Mechanisms;

namespace Engine.Input
{
	public class ButtonOperation : InputOperation
	{
		public ButtonOperation(IInputButton button, QueryInputButton query)
		{
			m_button = button;
			m_query = query;
		}
		
		public override bool IsPerforming
		{
			get	{ return m_query(m_button); }
		}
		
		public void Evaluate()
		{

		}

		IInputButton m_button;
		QueryInputButton m_query;
	}
}
