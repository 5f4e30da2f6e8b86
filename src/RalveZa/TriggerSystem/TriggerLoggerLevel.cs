namespace RalveZa.TriggerSystem
{
    /// <summary>
    /// Log level of the trigger system's messages, numbered apart from GameLoggerLevel.
    /// </summary>
    public enum TriggerLoggerLevel
    {
        TriggerSystem = 900,
    }
}
