using Engine.Messaging;

namespace Engine.Systems.FSM
{
    /// <summary>
    /// A state run by an <see cref="IStateMachine{T}"/>: initialised once, then entered, executed
    /// every update and exited as the machine moves between states.
    /// </summary>
    public interface IState<T>
    {
        IStateMachine<T> StateMachine { get; set; }

        void Init();

        void Enter();

        void Execute();

        void Exit();

        void OnSignal(ISignal signal);
    }
}
