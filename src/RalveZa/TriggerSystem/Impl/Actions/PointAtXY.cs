/*
 * Trigger action that passes a direction, a localization key and two float coordinates to the UI
 * tutorial service's PointAtXY, then ends on its first step. The action's description says 0,0 is
 * the screen middle and values from -1 to 1 are relative positions.
 */
using System.Collections;
using UnityEngine;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[TriggerAction("PointAtXY", "Point at Screen Position", "UI", "Points out a given X,Y Coordinate.", "    Points at X,Y, where 0,0 is the middle, and 1 to -1 is a relative position.")]
	public class PointAtXY : TriggerAction
	{

		[Inject]
		public ITriggerIDService triggerIDService { get; set; }

		[Inject]
		public IUITutorialService uiTutorialService { get; set; }

		[TriggerParam(0, "DIRECTION")]
		string direction
		{
			get { return GetParamValue<string>(0); }
		}

		[TriggerParam(1, "LOC KEY")]
		string locKey
		{
			get { return GetParamValue<string>(1); }
		}

		[TriggerParam(2, "POS X")]
		float posX
		{
			get { return GetParamValue<float>(2); }
		}

		[TriggerParam(3, "POS Y")]
		float posY
		{
			get { return GetParamValue<float>(3); }
		}

		public override IEnumerator Execute()
		{
			// Unlike PointAtCoord, X and Y come from two separate parameters, at indices 2 and 3.
			uiTutorialService.PointAtXY(direction, locKey, posX, posY);	
			yield break;
		}
	}
}
