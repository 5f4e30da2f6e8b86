// Stand-in for BestHTTP's HTTPRequestStates: where a request is in its life. Every state from
// Finished on is an end state, reached when the callback is delivered.
namespace BestHTTP
{
    public enum HTTPRequestStates
    {
        Initial,
        Queued,
        Processing,
        Finished,
        Error,
        Aborted,
        TimedOut
    }
}
