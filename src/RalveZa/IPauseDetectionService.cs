using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Service to detect when a manual recent pause has taken place
    /// </summary>
    public interface IPauseDetectionService
    {
        /// <summary>
        /// Returns true if the App has just initiated an unpause
        /// </summary>
        /// <param name="timeThreshold">Time threshold in seconds for an App pause event</param>
        /// <returns>true if the App has just initiated an unpause</returns>
        bool DidAppJustUnpause(float timeThreshold);

        /// <summary>
        /// Resets any tracking for App pause state, regardless of time threshold
        /// </summary>
        void ResetPauseDetection();

        /// <summary>
        /// Check if app was paused since last reset
        /// </summary>
        /// <returns>true if app was paused at any point since the last reset</returns>
        bool HasPausedSinceLastReset();
    }
}
