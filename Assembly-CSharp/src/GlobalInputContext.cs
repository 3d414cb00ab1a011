/*
 * Global input context with a console-toggle action; its base condition always returns true.
 */
using Engine.Input;

public class GlobalInputContext : InputContext<GlobalInputContext.Actions>
{
    public GlobalInputContext(InputDeviceProvider deviceProvider) : base(deviceProvider, () => true)
    {}

    public enum Actions
    {
        Undefined,
        ToggleConsole,
    }
}
