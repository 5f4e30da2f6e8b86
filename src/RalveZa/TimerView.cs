/*
 * Shows a countdown in a label and calls an optional callback once the time runs out. SetTimer
 * stores the remaining milliseconds and starts TimerRun through the injected operation executor,
 * waiting frame by frame if injection has not happened yet. Each TimerRun redraws the label and
 * schedules TimerUpdate one second or one minute later. TimerUpdate subtracts that step and starts
 * a fresh TimerRun, so the countdown is a chain of short operations. Time spent with the
 * application paused is subtracted when it resumes.
 */
namespace RalveZa
{
    using System;
    using System.Collections;

    using strange.extensions.mediation.impl;

    using UnityEngine;

    public class TimerView : View
    {
        /// <summary>
        /// Text put in front of the formatted time on every redraw.
        /// </summary>
        public string timerPrefix = string.Empty;
        public UILabel timeLabel;
        public LocalizedLabel timeLocalizedLabel;
        public bool includeDays = false;
        public bool includeHours;
        /// <summary>
        /// When set, only the largest units are kept: seconds are dropped once hours show, and
        /// minutes and seconds are dropped once days show.
        /// </summary>
        public bool showTwoMostSignificantValues;

        [Inject]
        public IOperationExecutor executor { get; set; }

        private OnTimerExpiration onTimerExpiration;
        /// <summary>
        /// Remaining time in milliseconds. The timer expires once this is below zero, not when it
        /// reaches zero.
        /// </summary>
        private long myTime;
        private TimerFrequency timerFrequency;
        private bool isRunning;
        private float pausedTime;

        private BaseOperation timerRunOperation;
        private BaseOperation timerUpdateOperation;

        /// <summary>
        /// Stops the current run operation when the view is destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (timerRunOperation != null)
            {
                timerRunOperation.Stop();
            }
        }

        /// <summary>
        /// Restarts the countdown with timeIn milliseconds, stopping any previous run before making
        /// a new one. A disabled component ignores the call and keeps its old time.
        /// </summary>
        public void SetTimer(long timeIn, OnTimerExpiration onTimerExpiration = null, TimerFrequency timerFrequency = TimerFrequency.Seconds)
        {
            isRunning = false;
            if (!enabled)
            {
                return;
            }

            myTime = timeIn;

            this.onTimerExpiration = onTimerExpiration;
            this.timerFrequency = timerFrequency;

            if (timerRunOperation != null)
            {
                timerRunOperation.Stop();
            }

            timerRunOperation = new BaseOperation(TimerRun());

            if (!isRunning)
            {
                if (executor != null)
                {
                    executor.Execute(timerRunOperation);
                }
                else
                {
                    StartCoroutine(ExecuteAfterInjection());
                }
            }
        }

        /// <summary>
        /// Checks once per frame until the executor is injected, then starts the run prepared by
        /// SetTimer.
        /// </summary>
        private IEnumerator ExecuteAfterInjection()
        {
            while (executor == null)
            {
                yield return null;
            }

            executor.Execute(timerRunOperation);
        }

        /// <summary>
        /// Splits a millisecond count into days, hours, minutes and seconds and joins the parts
        /// with localized abbreviations. Hours appear whenever they are nonzero, whatever
        /// includeHours says. For 90,500 ms in seconds mode this gives 1 minute and 30 seconds; any
        /// other mode never shows seconds.
        /// </summary>
        public static string CreateTimeString(long time, bool includeDays, bool includeHours, TimerFrequency timerFrequency, bool filterZeros = false, bool twoValues = false)
        {
            // Outside seconds mode a minute is added first, so the shown minutes round up: 90,500
            // ms becomes 150,500 and shows 2 minutes.
            if (timerFrequency != TimerFrequency.Seconds)
                time += 60000;

            long numDays = 0;
            if (includeDays)
            {
                numDays = (long)TimeSpan.FromMilliseconds(time).TotalDays;
                time -= numDays * 24 * 3600 * 1000;
                // With less than a day left, the day part is dropped even if it was requested.
                if (numDays == 0)
                    includeDays = false;
            }

            int numHours = (int)TimeSpan.FromMilliseconds(time).TotalHours;
            time -= numHours * 3600 * 1000;

            int numMinutes = (int)TimeSpan.FromMilliseconds(time).TotalMinutes;
            time -= numMinutes * 60 * 1000;

            int numSeconds = (int)TimeSpan.FromMilliseconds(time).TotalSeconds;

            includeHours = (numHours > 0);
            // With filterZeros, a zero minute or second part is left out; without it, both parts
            // always appear, even as 0.
            bool includeSeconds = (numSeconds > 0 || !filterZeros);
            bool includeMinutes = (numMinutes > 0 || !filterZeros);

            if (twoValues)
            {
                if (includeHours)
                    includeSeconds = false;

                if (includeDays)
                {
                    includeMinutes = false;
                    includeSeconds = false;
                }
            }

            string dayAbb = Localization.Get("TIME_DAY_ABBREVIATED");
            string hourAbb = Localization.Get("TIME_HOUR_ABBREVIATED");
            string minuteAbb = Localization.Get("TIME_MINUTE_ABBREVIATED");
            string secondAbb = Localization.Get("TIME_SECOND_ABBREVIATED");

            string timeString = timerFrequency == TimerFrequency.Seconds
                ? (includeDays ? numDays.ToString("0") + dayAbb + " " : string.Empty) +
                       (includeHours ? numHours.ToString("0") + hourAbb + " " : string.Empty) +
                       (includeMinutes ? numMinutes.ToString("0") + minuteAbb + " " : string.Empty) +
                       (includeSeconds ? numSeconds.ToString("0") + secondAbb : string.Empty)
                : (includeDays ? numDays.ToString("0") + dayAbb + " " : string.Empty) +
                       (includeHours ? numHours.ToString("0") + hourAbb + " " : string.Empty) +
                       (includeMinutes ? numMinutes.ToString("0") + minuteAbb + string.Empty : string.Empty);

            return timeString;
        }

        public IEnumerator TimerUpdate(long time)
        {
            if (this == null)
            {
                yield break;
            }

            // A chain on an inactive or disabled view stops here and does not restart on its own;
            // SetTimer starts a new one.
            if (!this.isActiveAndEnabled)
            {
                timerUpdateOperation.Stop();
                timerRunOperation.Stop();
                yield break;
            }

            // Removes the step this update was scheduled for, then redraws at once through a new
            // run.
            myTime -= time;
            timerRunOperation = new BaseOperation(TimerRun());
            executor.Execute(timerRunOperation);
        }

        /// <summary>
        /// Does nothing while the game object is inactive, which also ends the chain. Starting from
        /// 2000 ms in seconds mode, it shows 2, 1 and 0 seconds a second apart; one second later
        /// the time is -1000 and the callback fires.
        /// </summary>
        public IEnumerator TimerRun()
        {
            if (gameObject.activeSelf)
            {
                isRunning = true;
                if (myTime < 0)
                {
                    isRunning = false;
                    if (onTimerExpiration != null)
                    {
                        onTimerExpiration();
                    }

                    yield break;
                }

                if (timeLocalizedLabel != null)
                {
                    timeLocalizedLabel.SetLabel(timerPrefix + CreateTimeString(myTime, includeDays, includeHours, timerFrequency, twoValues: showTwoMostSignificantValues));
                }
                else
                {
                    // Without a localized label assigned, timeLabel must carry a LocalizedLabel
                    // component.
                    timeLabel.GetComponent<LocalizedLabel>().SetLabel(timerPrefix + CreateTimeString(myTime, includeDays, includeHours, timerFrequency, twoValues: showTwoMostSignificantValues));
                }

                if (timerUpdateOperation != null)
                {
                    timerUpdateOperation.Stop();
                }

                if (timerFrequency == TimerFrequency.Seconds)
                {
                    timerUpdateOperation = new BaseOperation(TimerUpdate(1000));
                    // Update delays of 1 and 60 pair with the steps of 1000 and 60000 ms
                    // subtracted by TimerUpdate.
                    executor.ExecuteWithDelay(timerUpdateOperation, 1);
                    yield break;
                }

                timerUpdateOperation = new BaseOperation(TimerUpdate(60000));
                executor.ExecuteWithDelay(timerUpdateOperation, 60);
            }
        }

        /// <summary>
        /// Records the game time at pause and subtracts the gap on resume. The gap is cut to whole
        /// seconds before scaling, so a 2.7 second gap removes 2000 ms.
        /// </summary>
        private void HandleApplicationPause(bool paused)
        {
            if (paused)
            {
                pausedTime = Time.time;
            }
            else
            {
                var now = Time.time;
                var deltaTime = now - pausedTime;
                myTime -= (long)deltaTime * 1000;
            }
        }

        void OnApplicationPause(bool paused)
        {
            HandleApplicationPause(paused);
        }
    }
}
