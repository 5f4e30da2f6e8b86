using System.Collections;
using UnityEngine;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    /// <summary>
    /// Frame-based wait; the loop yields before adding deltaTime, so a zero or negative duration
    /// finishes without yielding.
    /// </summary>
    [TriggerAction("WaitXSeconds", "Wait", "General", "Waits for given seconds.", "Wait for ({0}) seconds.")]
    public class WaitXSeconds : TriggerAction
    {
        [TriggerParam(0, "Seconds")]
        float secs
        {
            get {return GetParamValue<float>(0); }
        }

        private float t;

        public override IEnumerator Execute()
        {
            // Reset so a reused instance waits the full duration again.
            t = 0;
            while (t < secs)
            {
                yield return null;

                t += UnityEngine.Time.deltaTime;
            }
        }

        /// <summary>
        /// Pushing t past secs ends the loop on its next check.
        /// </summary>
        public override void Stop()
        {
            //t will go over the timer and will break out of loop. We don't care since we are stopping anyway.
            t += secs;
        }
    }
}
