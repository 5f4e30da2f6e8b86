namespace RalveZa
{
    /// <summary>
    /// The logger's own levels, below the game's (GameLoggerLevel starts at 20).
    /// </summary>
    public enum LoggerLevel
    {
        NETWORK = 10,
    }
}
