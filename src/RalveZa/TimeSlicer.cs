using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Checks whether work has used up its time budget, so that it yields. threshold is in
    /// milliseconds and defaults to 0.1.
    /// </summary>
    public class TimeSlicer : BaseTimer
    {
        double threshold = 0.1;

        public TimeSlicer()
        {
            threshold = 0.1;
        }
        
        public TimeSlicer(double threshold)
        {
            this.threshold = threshold;
        }

        /// <summary>
        /// Under the budget, the stopwatch keeps running. Over it, the stopwatch is paused but state
        /// stays Running, so a later Start() is ignored and the caller restarts it.
        /// </summary>
        public bool CheckTimer()
        {
            if (stopwatch.Elapsed.TotalMilliseconds >= threshold)
            {
                stopwatch.Stop();
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// The new threshold sticks and is used by later calls to the parameterless overload.
        /// </summary>
        public bool CheckTimer(double threshold)
        {
            this.threshold = threshold;
            return CheckTimer();
        }

    }
}
