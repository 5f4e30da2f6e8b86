/*
 * Match timer started with an end time, then polled through TimedOut.
 */
namespace RalveZa {
    public interface IMatchTimer
    {
        bool timerEnabled { get; }

        void StartTimer(long endTime);
        void StopTimer();
        bool TimedOut();
    }
}
