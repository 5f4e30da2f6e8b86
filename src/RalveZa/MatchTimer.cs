/*
 * Turn countdown, started by BattleNetworkMessageService with a turn deadline on
 * battleNetworkService's clock. StartTimer launches a per-frame coroutine that dispatches a
 * started signal once, then the remaining time divided by 1000 each frame. When the deadline
 * passes it dispatches timeout and calls StopTimer, which dispatches stopped and ends the loop.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa
{
    public class MatchTimer : IMatchTimer
    {
        [Inject]
        public IOperationExecutor operationExecutor { get; set; }

        [Inject]
        public MatchTimerStarted matchTimerStarted { get; set; }

        [Inject]
        public MatchTimerTimeout matchTimerTimeout { get; set; }

        [Inject]
        public MatchTimerStopped matchTimerStopped { get; set; }

        [Inject]
        public MatchTimerUpdated matchTimerUpdated { get; set; }

        [Inject]
        public IBattleNetworkService battleNetworkService { get; set; }

        /// <summary>
        /// Public so callers can tell whether a countdown is running; cleared by StopTimer,
        /// including on timeout.
        /// </summary>
        public bool timerEnabled { get; private set; }
        private long endTime;

        public void StartTimer(long time)
        {
            timerEnabled = true;
            endTime = time;
            operationExecutor.Execute(TimerCoroutine());
        }

        public void StopTimer() 
        {
            matchTimerStopped.Dispatch();
            timerEnabled = false;
        }

        /// <summary>
        /// Compares against the clock directly; it returns false exactly at the deadline.
        /// </summary>
        public bool TimedOut ()
        {
            return endTime - battleNetworkService.GetTimeSinceEpoch() < 0;
        }

        private IEnumerator TimerCoroutine()
        {
            var timerDuration = endTime - battleNetworkService.GetTimeSinceEpoch();
            // Started is dispatched only when time remains; with a deadline already passed, the
            // loop times out at once.
            if (timerDuration > 0)
            {
                matchTimerStarted.Dispatch(timerDuration / 1000f);
            }

            while(timerEnabled)
            {
                timerDuration = endTime - battleNetworkService.GetTimeSinceEpoch();
                if (timerDuration < 0)
                {
                    matchTimerTimeout.Dispatch();
                    StopTimer();
                }
                else
                {
                    matchTimerUpdated.Dispatch(timerDuration / 1000f);
                }
                yield return null;
            }
        }
    }
}
