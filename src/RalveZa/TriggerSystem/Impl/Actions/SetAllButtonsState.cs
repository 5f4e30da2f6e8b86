/*
 * Reads one string parameter and hands it to the tutorial service to set a visual state on all
 * buttons, then finishes at once.
 */
using System.Collections;
using UnityEngine;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[TriggerAction("SetAllButtonsState", "Set Visual State Of All Buttons", "UI", "Sets Visual State Of All Buttons.", "    Set Visual State Of All Buttons")]
	public class SetAllButtonsState : TriggerAction
	{

		[Inject]
		public IUITutorialService uiTutorialService { get; set; }

		/// <summary>
		/// Slot 0 is this action's only parameter; no widget ID is taken.
		/// </summary>
		[TriggerParam(0, "STATE")]
		string state
		{
			get { return GetParamValue<string>(0); }
		}

		public override IEnumerator Execute()
		{
			// State string is passed through unchanged to every button.
			uiTutorialService.SetAllButtonsState(state);	
			yield break;
		}
	}
}
