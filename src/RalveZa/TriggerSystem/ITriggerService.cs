namespace RalveZa.TriggerSystem
{
    /// <summary>
    /// Holds the trigger groups by name and starts them.
    /// </summary>
    public interface ITriggerService
    {
        void Init();

        void AddTriggerGroup(string groupName, ITriggerGroup group);

        void ActivateTriggers(string groupName);
    }
}
