/*
 * Trigger action that resolves a widget by trigger ID and asks the UI tutorial service to remove
 * the arrow tied to that widget's transform. It finishes in one step.
 */
using System.Collections;
using UnityEngine;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[TriggerAction("RemovePointAtUI", "Removes PointAt Item", "UI", "Removes PointAt Item", "    Remove arrow pointing at UI element with ID ({0}).")]
	public class RemovePointAtUI : TriggerAction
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
			// The widget is found by the same kind of ID that PointAtUIElement uses, so the two
			// actions pair by ID.
			var go = triggerIDService.GetWidgetByID(uiId);
			uiTutorialService.RemovePointAtUI(go.transform);
			yield break;
		}
	}
}
