/*
 * Trigger action that finds a widget by trigger ID and passes it, along with a state string, to
 * the UI tutorial service's SetButtonState. It ends on its first step.
 */
using System.Collections;
using UnityEngine;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[TriggerAction("SetButtonState", "Set Visual State Of Button", "UI", "Sets Visual State Of Button. Accepts on, off, normal, excited, transparent.", "    Set Visual State Of Button")]
	public class SetButtonState : TriggerAction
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
			
		/// <summary>
		/// The state is passed through as text. The action's description lists on, off, normal,
		/// excited and transparent, but nothing in this action checks the value.
		/// </summary>
		[TriggerParam(1, "STATE")]
		string state
		{
			get { return GetParamValue<string>(1); }
		}

		public override IEnumerator Execute()
		{
			var go = triggerIDService.GetWidgetByID(uiId);
			uiTutorialService.SetButtonState(go, state);	
			yield break;
		}
	}
}
