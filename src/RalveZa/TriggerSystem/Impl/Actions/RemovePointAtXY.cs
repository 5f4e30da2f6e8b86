/*
 * Trigger action with no parameters that tells the UI tutorial service to remove the
 * screen-position arrow, then ends on its first step.
 */
using System.Collections;
using UnityEngine;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[TriggerAction("RemovePointAtXY", "Removes PointAtXY Item", "UI", "Removes PointAtXY Item", "    Removes PointAtXY Item")]
	public class RemovePointAtXY : TriggerAction
	{

		[Inject]
		public ITriggerIDService triggerIDService { get; set; }

		[Inject]
		public IUITutorialService uiTutorialService { get; set; }

		public override IEnumerator Execute()
		{
			uiTutorialService.RemovePointAtXY();
			yield break;
		}
	}
}
