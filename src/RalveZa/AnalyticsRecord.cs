using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// An analytics event, sent as JSON: its type, when it happened (milliseconds since the Unix
    /// epoch), the app session it belongs to, and the data of its kind.
    /// </summary>
    public abstract class AnalyticsRecord
    {
        /// <summary>
        /// The key of a record's data that carries the details of a failure.
        /// </summary>
        public const string META_DATA_FIELD = "meta_data";

        public string type;
        public long time_stamp;
        public string session_indicator_guid;

        protected AnalyticsRecord(string type)
        {
            this.type = type;
            time_stamp = DateTimeUtil.GetMillisecondsSinceEpoch();
            session_indicator_guid = AnalyticsService._guidToken;
        }
    }
}
