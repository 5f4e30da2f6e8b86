/*
 * Trigger action that finds a widget by trigger ID and hands the GameObject itself, not its
 * transform, to the UI tutorial service to reset its visual state. It ends in one step.
 */
using System.Collections;
using UnityEngine;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[TriggerAction("ResetVisualState", "Remove Visual State Of Item", "UI", "Reset Visual State Of Item.", "    Reset Visual State Of Item")]
	public class ResetVisualState : TriggerAction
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
			
		public override IEnumerator Execute()
		{
			var go = triggerIDService.GetWidgetByID(uiId);
			uiTutorialService.ResetVisualState(go);
			yield break;
		}
	}
}
