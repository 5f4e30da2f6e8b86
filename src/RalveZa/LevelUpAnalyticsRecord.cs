/*
 * An analytics record named "level_up" that carries the level reached, plus a helper that builds
 * one and sends it.
 */
namespace RalveZa
{
    /// <summary>
    /// The player reached a level.
    /// </summary>
    public class LevelUpAnalyticsRecord : AnalyticsRecord
    {
        public long level;

        public LevelUpAnalyticsRecord(long level)
            : base("level_up")
        {
            this.level = level;
        }

        /// <summary>
        /// Passes filter, forceSend and typeFilter through to AnalyticsService.Send unchanged; by
        /// default these are every filter, no forcing, and the Misc type.
        /// </summary>
        public static void CreateAndSend(long level, EAnalyticsRecordFilter filter = EAnalyticsRecordFilter.All, bool forceSend = false, AnalyticsMessageTypeFilter typeFilter = AnalyticsMessageTypeFilter.Misc)
        {
            AnalyticsService.Send(new LevelUpAnalyticsRecord(level), filter, forceSend, typeFilter);
        }
    }
}
