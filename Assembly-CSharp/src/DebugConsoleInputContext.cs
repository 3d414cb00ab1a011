/*
 * Input context for the debug console whose actions are Undefined and Submit. Construction passes
 * the device provider and activation criteria straight to the generic base.
 */
using Engine.Input;

public class DebugConsoleInputContext : InputContext<DebugConsoleInputContext.Actions>
{
	public enum Actions
	{
		Undefined = 0,
		Submit = 1,
	}

	public DebugConsoleInputContext(InputDeviceProvider deviceProvider, Context.CriteriaPredicate criteria)
		: base(deviceProvider, criteria)
	{}
}
