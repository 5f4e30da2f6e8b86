/*
 * Stores an integer in Unity PlayerPrefs under the key from parameter 0 with the value from
 * parameter 1.
 */
using System.Collections;
using UnityEngine;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("SetPlayerPrefsInt", "Set PlayerPrefInt", "General", "Set PlayerPrefInt.", "    Set PlayerPrefInt.")]
    public class SetPlayerPrefsIntTriggerAction : TriggerAction
    {
        [TriggerParam(0, "name")]
        private string name
        {
            get { return GetParamValue<string>(0); }
        }

        [TriggerParam(1, "value")]
        private int value
        {
            get { return GetParamValue<int>(1); }
        }

        public override IEnumerator Execute()
        {
            // An existing key is overwritten. SetInt sets the value but does not force a save to
            // disk.
            PlayerPrefs.SetInt(name, value);
            yield break;
        }
    }
}
