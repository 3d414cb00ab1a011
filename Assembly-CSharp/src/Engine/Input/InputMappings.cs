using System.Collections.Generic;

namespace Engine.Input
{
    /// <summary>
    /// Base of the tables that bind actions to the inputs of one device.
    /// </summary>
    public class InputMappings<TDevice>
    {
        protected TDevice m_device;

        public InputMappings()
        {
        }

        public InputMappings(TDevice device)
        {
            m_device = device;
        }
    }

    /// <summary>
    /// Binds each action to one input; mapping an action again replaces its input.
    /// </summary>
    public class InputMapping<TAction, TInput>
    {
        private readonly Dictionary<TAction, TInput> m_inputsByAction = new Dictionary<TAction, TInput>();

        public void Map(TAction action, TInput input)
        {
            m_inputsByAction[action] = input;
        }
    }
}
