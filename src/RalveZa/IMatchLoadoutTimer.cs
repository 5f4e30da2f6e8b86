namespace RalveZa
{
    /// <summary>
    /// Provides timer functionality for limiting loadout editing time 
    /// </summary>
    public interface IMatchLoadoutTimer
    {

        /// <summary>
        /// Starts the timer.
        /// </summary>
        /// <param name="endTime">End time.</param>
        void StartTimer(long endTime);

        /// <summary>
        /// Stops the timer.
        /// </summary>
        void StopTimer();

        /// <summary>
        /// Determines whether this instance has timed out.
        /// </summary>
        /// <returns><c>true</c> if this instance has timed out; otherwise, <c>false</c>.</returns>
        bool TimedOut();
    }
}
