/*
 * Resolves a signal instance of the parameter's type from the cross-context injection binder and
 * dispatches it with no arguments, finishing in the same step.
 */
using System;
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using strange.extensions.injector.api;
using strange.extensions.signal.impl;

namespace RalveZa.TriggerSystem.Impl.Actions {
	[TriggerActionAttribute("DispatchSimpleSignal", "Dispatch event", "Event", "Dispatches a simple signal.",
		"    Dispatch ({0}) signal."
	)]
	public class DispatchSignalTriggerAction : TriggerAction
	{
		#pragma warning disable 0649
		[Inject(GameSceneInjection.INJECTION_BINDER)]
		public ICrossContextInjectionBinder injectionBinder { get; set; }

		private Type signalType {
			[TriggerParam(0, "Signal")]
			get {
				return GetParamValue<Type>(0);
			}
		}

		public override IEnumerator Execute()
		{
			// The cast requires the bound instance to derive from Signal; any other type throws
			// InvalidCastException.
			Signal sig = (Signal) injectionBinder.GetInstance(signalType);
			sig.Dispatch();
			yield break;
		}
	}
}
