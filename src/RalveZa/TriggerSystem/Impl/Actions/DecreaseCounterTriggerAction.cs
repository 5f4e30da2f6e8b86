/*
 * Decrements a named integer counter kept in the shared data bank by reading its current value,
 * subtracting one and writing it back under the same name.
 */
using System;
using System.Collections;
using RalveZa.Utils;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("DecreaseCounter", "Decrease counter", "Numbers", "Decreases a counter.", "    Decrease ({0}) counter.")]
    public class DecreaseCounterTriggerAction : TriggerAction
    {
        [TriggerParam(0, "Counter Name")]
        string counterId
        {
            get { return GetParamValue<string>(0); }
        }

        /// <summary>
        /// A counter that is missing or unreadable counts as 0, so the first decrease stores -1.
        /// </summary>
        public override IEnumerator Execute()
        {
            int currentValue = 0;

            try
            {
                currentValue = dataBank.GetValue<int>(counterId);
            }
            catch (Exception e)
            {
            }

            // Example: a stored 3 is read, becomes 2 and is written back; no floor is applied, so
            // counters can go below zero.
            currentValue--;

            dataBank.SetValue(counterId, currentValue, true);
            
            yield break;
        }
    }
}
