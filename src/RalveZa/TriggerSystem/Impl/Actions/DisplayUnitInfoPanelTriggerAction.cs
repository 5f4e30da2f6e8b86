/*
 * Dispatches the show-unit-info signal with the unit parameter and ends at once; showing the panel
 * is left to the signal's listeners.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl.Actions {
	[TriggerActionAttribute("DisplayUnitInfoPanel", "Display unit info panel", "UI",
		"Displays unit info panel.",
		"    Show unit info panel with ({0}) as the unit")]
	public class DisplayUnitInfoPanelTriggerAction: TriggerAction {
		private UnitModel unit {
			[TriggerParam(0, "Unit")]
			get { return GetParamValue<UnitModel>(0); }
		}

		[Inject] public ShowUnitInfoSignal showUnitInfoSignal { get; set; }

		public override IEnumerator Execute() {
			showUnitInfoSignal.Dispatch(unit);
			yield break;
		}
	}
}
