/*
 * Counts down a whole-second remaining time locally and renders it as a localized label built from
 * the two largest units. Setting timeInSecLeft enables the component only while the value is
 * positive, so Unity's Update runs the countdown only then. Update collects frame time and
 * subtracts whole elapsed seconds, and OnEnable and OnDisable reset the counters so time spent
 * disabled is not counted.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using System;

namespace RalveZa
{
    public class BoostTimerView : View
    {
        public LocalizedLabel boostLabel;

        public GameObject waitingIndicator;

        private int _timeInSecLeft;
        public int timeInSecLeft
        {
            get
            {
                return _timeInSecLeft;
            }

            set
            {
                _timeInSecLeft = value;
                // Enabled state gates Update, so a zero or negative value stops the per-frame
                // countdown.
                enabled = (_timeInSecLeft > 0);

                UpdateBoosterLabel();
            }
        }

        private float lastUpdateTime;
        private float updateTimer;

        protected void OnDisable()
        {
            // Drops any partial second so a later enable starts counting from a clean accumulator.
            updateTimer = 0.0f;
        }

        /// <summary>
        /// Starts measuring from now so time spent disabled is not counted.
        /// </summary>
        protected void OnEnable()
        {
            lastUpdateTime = Time.time;
        }

        private void Update()
        {
            // lastUpdateTime is reset on enable, so the first frame after re-enabling sees only
            // the time since then.
            float deltaTime = Time.time - lastUpdateTime;
            updateTimer += deltaTime;

            if(updateTimer >= 1.0f)
            {
                // A long frame can use up several seconds at once: updateTimer 2.3 subtracts 2 and
                // keeps 0.3 for the next tick.
                int timeUpdated = Mathf.FloorToInt(updateTimer);
                timeInSecLeft -= timeUpdated;

                updateTimer -= timeUpdated;

                UpdateBoosterLabel();
            }

            lastUpdateTime = Time.time;
        }

        private void UpdateBoosterLabel()
        {
            // Negative time shows the no-time-left text and stops updates; exactly zero reaches
            // the final else below instead.
            if(timeInSecLeft < 0)
            {
                boostLabel.localizedText = Localization.Format("BOOST_NO_TIME_LEFT");

                enabled = false;
            }
            else
            {
                // TimeSpan splits the seconds into units: 90061 seconds is 1 day 1 hour 1 minute 1
                // second, so the day-hour key is used with 1 and 1.
                TimeSpan timeSpan = new TimeSpan(0, 0, 0, timeInSecLeft, 0);

                if(timeSpan.Days > 0)
                {
                    boostLabel.localizedText = Localization.Format("BOOST_TIME_REMAINING_D_H", timeSpan.Days, timeSpan.Hours);
                }
                else if(timeSpan.Hours > 0)
                {
                    boostLabel.localizedText = Localization.Format("BOOST_TIME_REMAINING_H_M", timeSpan.Hours, timeSpan.Minutes);
                }
                else if(timeSpan.Minutes > 0)
                {
                    boostLabel.localizedText = Localization.Format("BOOST_TIME_REMAINING_M_S", timeSpan.Minutes, timeSpan.Seconds);
                }
                else if(timeSpan.Seconds > 0)
                {
                    boostLabel.localizedText = Localization.Format("BOOST_TIME_REMAINING_S", timeSpan.Seconds);
                }
                else
                {
                    boostLabel.localizedText = Localization.Format("BOOST_NO_TIME_LEFT");
                }
            }
        }
    }
}
