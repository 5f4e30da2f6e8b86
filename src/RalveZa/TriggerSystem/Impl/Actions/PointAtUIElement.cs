/*
 * Trigger action that looks up a widget by trigger ID and asks the UI tutorial service to point an
 * arrow at that widget's transform. A null ID logs an error and ends the action. An ID that finds
 * no widget logs an error and leaves the action suspended with no end.
 */
using System.Collections;
using UnityEngine;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[TriggerAction("PointAtUIElement", "Point at UI Element", "UI", "Points out a given UI Element.", "    Point an arrow on the ({1}) side of the UI element with ID ({0}) with text ({2}).")]
	public class PointAtUIElement : TriggerAction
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

		[TriggerParam(1, "Direction of arrow relative to UI")]
		string direction
		{
			get { return GetParamValue<string>(1); }
		}

		[TriggerParam(2, "Localization key")]
		string locKey
		{
			get { return GetParamValue<string>(2); }
		}

		public override IEnumerator Execute()
		{
			var go = triggerIDService.GetWidgetByID(uiId);

			if (go == null)
			{
				// The null check runs only after the lookup has already been tried with the null
				// ID.
				if (uiId == null)
				{
					Logger.Error("uiId must not be null.");
					yield break;
				}
				else
				{
					Logger.Error("Could not find Widget with ID '" + uiId + "'. Action will never exit.");
					// Wait forever to prevent breaking.
					while (true)
					{
						yield return null;
					}
				}
			}

			// Reached only when the lookup returned a widget. The arrow is placed on the side
			// given by the direction parameter.
			uiTutorialService.PointAtUI(go.transform, direction, locKey);
		}
	}
}
