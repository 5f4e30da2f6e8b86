namespace RalveZa
{
    /// <summary>
    /// Updated by a central manager in a defined order instead of Unity's own Update.
    /// </summary>
    public interface IManagedOrderUpdatable
    {
        /// <summary>
        /// Gets a value indicating whether the managed update is enabled.
        /// </summary>
        bool managedUpdateEnabled { get; }

        /// <summary>
        /// Called in managed order.
        /// </summary>
        void ManagedOrderedUpdate();
    }
}
