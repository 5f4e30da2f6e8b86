using System.Collections;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Shows a value and its increase, then animates the value up to the total while the increase
    /// label counts down.
    /// </summary>
    public class ValueIncreaseCounterView : View
    {
        public LocalizedLabel countLabel;
        public LocalizedLabel increaseLabel;
        private int count;
        private int increase;

        /// <summary>
        /// Length of the animation in seconds; at 0 or below the loop is skipped and the final
        /// values appear at once.
        /// </summary>
        public float duration = 1.0f;
        
        public void Init(int count, int increase)
        {
            this.count = count;
            this.increase = increase;

            countLabel.SetLabel(count.ToString());
            increaseLabel.SetLabel("+" + increase.ToString());
        }

        public void RunIncrease()
        {
            StartCoroutine(IncreaseCoroutine());
        }

        IEnumerator IncreaseCoroutine()
        {
            float startTime = Time.time;
            float currentTime = Time.time;

            while (currentTime < startTime + duration)
            {
                currentTime = Time.time;
                float proportion = (currentTime - startTime) / duration;
                // Linear interpolation truncated to int; with count 100, increase 50 and halfway
                // through, this shows 125 and +25.
                countLabel.SetLabel(((int)(count + increase*proportion)).ToString());
                increaseLabel.SetLabel("+" + ((int)(increase * (1-proportion))).ToString());
                yield return null;
            }

            // The final exact total is set after the loop, since the last frame may stop short of
            // it; the increase label is then blanked.
            countLabel.SetLabel((count + increase).ToString());
            increaseLabel.SetLabel(" ");
        }
    }
}
