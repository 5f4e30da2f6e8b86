namespace RalveZa
{
    /// <summary>
    /// Checks that the server can be reached.
    /// </summary>
    public class HeartBeatRequestVO : NetworkRequestVO<PingResponseVO>
    {
        public HeartBeatRequestVO()
            : base("heartbeat")
        {
            priority = NetworkRequestPriority.PING;
            SetRequiresSessionToken(false);
        }
    }
}
