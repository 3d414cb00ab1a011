namespace Engine.Systems.FSM
{
    /// <summary>
    /// What a state may ask of the machine that runs it.
    /// </summary>
    public interface IStateMachine<T>
    {
        void Goto(T state, bool force);

        bool AttemptTransition(string name);
    }
}
