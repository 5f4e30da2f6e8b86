namespace RalveZa
{
    /// <summary>
    /// A crash of the last run, reported on the next start.
    /// </summary>
    public class CrashAnalyticsRecord : AnalyticsRecord
    {
        public string error_detail;

        public CrashAnalyticsRecord(string errorDetail)
            : base("crash")
        {
            error_detail = errorDetail;
        }
    }
}
