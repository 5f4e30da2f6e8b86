/*
 * Trigger action that asks the UI tutorial service to point an arrow at a screen position given as
 * one Vector2. Execute makes the call and ends on its first step.
 */
using System.Collections;
using UnityEngine;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[TriggerAction("PointAtCoord", "Point at Screen Position (Vector2)", "UI", "Points out a given X,Y Coordinate.", "    Point an arrow in direction ({0}) at ({2}) with text ({1}).")]
	public class PointAtCoord : TriggerAction
	{

		[Inject]
		public IUITutorialService uiTutorialService { get; set; }

		[TriggerParam(0, "Direction")]
		string direction
		{
			get { return GetParamValue<string>(0); }
		}

		[TriggerParam(1, "LOC KEY")]
		string locKey
		{
			get { return GetParamValue<string>(1); }
		}

		[TriggerParam(2, "Screen Coordinate")]
		Vector2 coord
		{
			get { return GetParamValue<Vector2>(2); }
		}

		public override IEnumerator Execute()
		{
			// The Vector2 is split into x and y so the same PointAtXY call used by the two-float
			// PointAtXY action serves here.
			uiTutorialService.PointAtXY(direction, locKey, coord.x, coord.y);
			yield break;
		}
	}
}
