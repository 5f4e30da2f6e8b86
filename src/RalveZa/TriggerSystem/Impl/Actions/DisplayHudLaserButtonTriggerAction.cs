/*
 * Dispatches the HUD laser-button signal once and ends in the same step, without waiting for the
 * button to appear.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl.Actions {
	[TriggerActionAttribute("DisplayHudLaserButton", "Show the laser button", "UI",
		"Show the laser button",
		"    Show the laser button")]
	public class DisplayHudLaserButtonTriggerAction : TriggerAction {

		[Inject] public HudShowLaserButtonSignal hudShowLaserButtonSignal { get; set; }

		public override IEnumerator Execute()
        {
			hudShowLaserButtonSignal.Dispatch();
			yield break;
        }
	}
}
