namespace Engine.Input
{
    /// <summary>
    /// Input built from other inputs; Sample reads its sources into its current state.
    /// </summary>
    public abstract class InputMechanism
    {
        /// <summary>
        /// The base mechanism keeps no state of its own, so there is nothing to read here;
        /// overrides read their sources.
        /// </summary>
        public virtual void Sample()
        {
        }
    }
}
