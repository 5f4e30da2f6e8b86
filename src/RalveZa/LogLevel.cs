namespace RalveZa
{
    /// <summary>
    /// Verbosity of the AI's log, passed to SparkLogger as an int.
    /// </summary>
    public enum LogLevel
    {
        Debug,
        Info,
    }
}
