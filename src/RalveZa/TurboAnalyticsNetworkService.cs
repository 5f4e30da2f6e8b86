using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// The game server's analytics back end: each record is sent in a SendAnalyticsRequestVO, in
    /// the background unless it is forced. The calls send no call statistics of their own, which
    /// would be analytics records again.
    /// </summary>
    public class TurboAnalyticsNetworkService : IAnalyticsNetworkService
    {
        [Inject]
        public INetworkService networkService { get; set; }

        public void SendRecord(AnalyticsRecord analyticsRecord, bool forceSend)
        {
            SendAnalyticsRequestVO request = CreateRequest(analyticsRecord);
            request.priority = forceSend ? NetworkRequestPriority.DEFAULT : NetworkRequestPriority.BACKGROUND;
            networkService.ExecuteRequest(request);
        }

        /// <summary>
        /// Sends a step of the app's start before the services exist, waiting for the reply.
        /// </summary>
        public static void SendAppLoadAnalyticsPriService(AppLoadAnalyticsState state)
        {
            NetworkService.ExecuteStaticWebRequest(CreateRequest(new AppLoadAnalyticsRecord(state)));
        }

        static SendAnalyticsRequestVO CreateRequest(AnalyticsRecord analyticsRecord)
        {
            var request = new SendAnalyticsRequestVO();
            request.records = new List<AnalyticsRecord> { analyticsRecord };
            request.logsToConsole = false;
            request.sendsCallStats = false;
            return request;
        }
    }
}
