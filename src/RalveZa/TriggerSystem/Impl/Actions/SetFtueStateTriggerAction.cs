/*
 * Marks the start or end of a tutorial sequence by turning the Android back button command off at
 * the start and back on at the end, logging a banner line each time.
 */
namespace RalveZa.TriggerSystem.Impl.Actions
{
using System.Collections;
using System.Collections.Generic;
using RalveZa.TriggerSystem.Bridge;
using Logger = RalveZa.Logger;

[TriggerAction("SetFtueState - DEPRECATED", "Set FTUE state - DEPRECATED", "Ftue", "Sets the ftue state", "    Set FTUE state to ({0}).")]
public class SetFtueStateTriggerAction : TriggerAction {
	[TriggerParam(0, "New state")] private bool newState 					{ get { return GetParamValue<bool>(0); } }

	[Inject] public IInputService inputService { get; set; }
	[Inject] public INavigationService navigationService { get; set; }

	public override IEnumerator Execute() {
		// true means the tutorial begins, so the back button command stays disabled until a later
		// run with false re-enables it.
		if (newState) {
			navigationService.androidBackButtonCommandEnabled = false;
			Logger.Log("============================================ FTUE START");
		} else {
			navigationService.androidBackButtonCommandEnabled = true;
			Logger.Log("============================================ FTUE END");
		}
		yield break;
	}
}
}
