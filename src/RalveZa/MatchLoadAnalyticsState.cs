namespace RalveZa
{
    /// <summary>
    /// The steps of loading a match that are sent as analytics records.
    /// </summary>
    public enum MatchLoadAnalyticsState
    {
        INIT,
        COMPLETE,
    }
}
