using RalveZa.TriggerSystem.Impl;

namespace RalveZa.TriggerSystem
{
    /// <summary>
    /// A set of triggers that are created and started together.
    /// </summary>
    public interface ITriggerGroup
    {
        /// <summary>
        /// Creates the group's triggers, sharing the given data bank, and starts them.
        /// </summary>
        void Activate(DataBank globalDataBank);
    }
}
