namespace RalveZa
{
    /// <summary>
    /// A step of loading a match reached.
    /// </summary>
    public class MatchLoadAnalyticsRecord : AnalyticsRecord
    {
        public string state;

        public MatchLoadAnalyticsRecord(MatchLoadAnalyticsState state)
            : base("match_load")
        {
            this.state = state.ToString();
        }
    }
}
