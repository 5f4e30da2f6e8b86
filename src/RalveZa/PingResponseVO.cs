namespace RalveZa
{
    /// <summary>
    /// The reply to a heartbeat; only that it arrived matters.
    /// </summary>
    public class PingResponseVO : NetworkResponseVO
    {
    }
}
