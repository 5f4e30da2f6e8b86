/*
 * Wraps a Stopwatch in a three-state machine (Inactive, Running, Stopped), so repeated Start or
 * Stop calls are ignored rather than passed on to the stopwatch.
 */
using System.Diagnostics;

namespace RalveZa
{
    public class BaseTimer
    {
        public enum EState
        {
            Inactive,
            Running,
            Stopped
        }

        public EState state = EState.Inactive;
        public Stopwatch stopwatch = new Stopwatch();

        public void Start()
        {
            if (state == EState.Running)
                return;
        
            state = EState.Running;
            // After a Stop, Start resumes the stopwatch, so elapsed time keeps adding up; only
            // Reset or Restart sets it back to zero.
            stopwatch.Start();
        }

        public void Stop()
        {
            if (state != EState.Running)
                return;
        
            stopwatch.Stop();
            state = EState.Stopped;
        }

        public void Reset()
        {
            state = EState.Inactive;
            stopwatch.Reset();
        }

        public void Restart()
        {
            Reset();
            Start();
        }
    }
}
