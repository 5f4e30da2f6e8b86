/*
 * A trigger action that looks up a widget by the ID in slot 0 and passes it, with the state string
 * in slot 1, to the tutorial service, completing in one step.
 */
using System.Collections;
using UnityEngine;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[TriggerAction("SetVisualState", "Set Visual State Of Item", "UI", "Sets Visual State Of Item.", "    Set Visual State Of Item")]
	public class SetVisualState : TriggerAction
	{

		[Inject]
		public ITriggerIDService triggerIDService { get; set; }

		[Inject]
		public IUITutorialService uiTutorialService { get; set; }

		[TriggerParam(0, "UI ID")]
		string uiId
		{
			get { return GetParamValue<string>(0); }
		}

		[TriggerParam(1, "STATE")]
		string state
		{
			get { return GetParamValue<string>(1); }
		}

		public override IEnumerator Execute()
		{
			// A widget that is not found is passed on as null.
			var go = triggerIDService.GetWidgetByID(uiId);
			uiTutorialService.SetVisualState(go, state);	
			// Ends the coroutine on its first step without waiting for any frame.
			yield break;
		}
	}
}
