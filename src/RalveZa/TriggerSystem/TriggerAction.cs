using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RalveZa.TriggerSystem.Impl;
using RalveZa.TriggerSystem.Impl.ValueProviders;
using UnityEngine;

namespace RalveZa.TriggerSystem
{
    /// <summary>
    /// Base of every trigger action. The trigger loader adds it as a component, injects it and hands
    /// it the values of its [TriggerParam] slots and its trigger's data bank; the trigger then runs
    /// Execute as a coroutine and calls Stop when it is interrupted.
    /// </summary>
    public abstract class TriggerAction : MonoBehaviour
    {
        public TriggerParameters actionParameters { get; private set; }

        public DataBank dataBank { get; private set; }

        public void Init(List<ITriggerValue> parameters, DataBank dataBank)
        {
            actionParameters = new TriggerParameters(parameters);
            this.dataBank = dataBank;
            foreach (DataBankEntryValueProvider entry in parameters.OfType<DataBankEntryValueProvider>())
            {
                entry.dataBank = dataBank;
            }
        }

        public abstract IEnumerator Execute();

        /// <summary>
        /// Called when the trigger is stopped, broken or jumps away while this action runs.
        /// </summary>
        public virtual void Stop()
        {
        }

        protected T GetParamValue<T>(int index)
        {
            return actionParameters.GetParamValue<T>(index);
        }
    }
}
