namespace RalveZa
{
    /// <summary>
    /// How a match was brought in step with the server.
    /// </summary>
    public class MatchSyncAnalyticsRecord : AnalyticsRecord
    {
        public enum SyncState
        {
            ResyncingToExistingMatch,
        }

        public string state;

        public MatchSyncAnalyticsRecord(SyncState state)
            : base("match_sync")
        {
            this.state = state.ToString();
        }
    }
}
