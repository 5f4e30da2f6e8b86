/*
 * Counts down to an absolute deadline on battleNetworkService's clock. StartTimer stores the
 * deadline and starts a per-frame coroutine that dispatches the remaining time divided by 1000. On
 * expiry it dispatches the timeout signal and calls StopTimer, which dispatches the stopped signal
 * and ends the loop.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa
{

    public class MatchLoadoutTimer : IMatchLoadoutTimer
    {
        [Inject]
        public IOperationExecutor operationExecutor { get; set; }

        [Inject]
        public MatchLoadoutTimerUpdatedSignal matchLoadoutTimerUpdatedSignal { get; set; }

        [Inject]
        public MatchLoadoutTimerTimedoutSignal matchLoadoutTimerTimedoutSignal { get; set; }

        [Inject]
        public MatchLoadoutTimerStoppedSignal matchLoadoutTimerStoppedSignal { get; set; }

        [Inject]
        public IBattleNetworkService battleNetworkService { get; set; }

        private bool timerEnabled = false;
        private long endTime;

        public void StartTimer(long time)
        {
            timerEnabled = true;
            endTime = time;
            operationExecutor.Execute(TimerCoroutine());
        }

        public void StopTimer()
        {
            matchLoadoutTimerStoppedSignal.Dispatch();
            timerEnabled = false;
        }

        /// <summary>
        /// Reads the clock directly, so it works whether or not the coroutine runs; exactly at the
        /// deadline it still returns false.
        /// </summary>
        public bool TimedOut()
        {
            return endTime - battleNetworkService.GetTimeSinceEpoch() < 0;
        }

        private IEnumerator TimerCoroutine()
        {
            var timerDuration = endTime - battleNetworkService.GetTimeSinceEpoch();
            // A deadline 30000 ahead of the clock reports 30. A deadline already passed skips this
            // first update and times out on the first loop pass.
            if (timerDuration > 0)
            {
                matchLoadoutTimerUpdatedSignal.Dispatch(timerDuration / 1000f);
            }

            while (timerEnabled)
            {
                timerDuration = endTime - battleNetworkService.GetTimeSinceEpoch();
                // Zero remaining still counts as running and reports 0. The timeout fires once,
                // because StopTimer ends the loop after this frame's yield.
                if (timerDuration < 0)
                {
                    matchLoadoutTimerTimedoutSignal.Dispatch();
                    StopTimer();
                }
                else
                {
                    matchLoadoutTimerUpdatedSignal.Dispatch(timerDuration / 1000f);
                }
                yield return null;
            }
        }
    }
}
