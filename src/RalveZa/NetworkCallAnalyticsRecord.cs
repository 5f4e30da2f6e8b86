namespace RalveZa
{
    /// <summary>
    /// A server call's timing: when it was sent and answered (milliseconds since the Unix epoch)
    /// and over which network. The device is described when the call carried no session.
    /// </summary>
    public class NetworkCallAnalyticsRecord : AnalyticsRecord
    {
        public string apiType;
        public string txn;
        public long sendTime;
        public string sendNetworkType;
        public long receiveTime;
        public string receiveNetworkType;
        public string deviceId;
        public string deviceModel;
        public string appPlatform;
        public string appVersion;
        public string osVersion;

        public NetworkCallAnalyticsRecord()
            : base("network_call")
        {
        }
    }
}
