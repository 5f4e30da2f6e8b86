using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// A step of the app's start reached, with its details (such as META_DATA_FIELD on failure).
    /// </summary>
    public class AppLoadAnalyticsRecord : AnalyticsRecord
    {
        public string state;
        public Dictionary<string, object> data;

        public AppLoadAnalyticsRecord(AppLoadAnalyticsState state, Dictionary<string, object> data = null)
            : base("app_load")
        {
            this.state = state.ToString();
            this.data = data;
        }
    }
}
