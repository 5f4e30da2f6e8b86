using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// Sends analytics records. It goes out before login too, so it needs no session.
    /// </summary>
    public class SendAnalyticsRequestVO : NetworkRequestVO<SendAnalyticsResponseVO>
    {
        public List<AnalyticsRecord> records;

        public SendAnalyticsRequestVO()
            : base("analytics")
        {
            SetRequiresSessionToken(false);
        }
    }
}
