/*
 * Marks a named position in a trigger's actions. GetLabel exposes the name, while execution
 * inherits the base class's empty logic step.
 */
using UnityEngine;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[ TriggerActionAttribute ( "LabelTriggerAction", "Label trigger logic", "Logic", "Label trigger logic.", "Label {0}" ) ]
	public class LabelTriggerAction : LogicTriggerAction
	{
		public LabelTriggerAction() :
		base() { }
		
		[ TriggerParam ( 0, "Label name" ) ] private string labelName { get { return GetParamValue <string> ( 0 ); } }

		public string GetLabel()
		{
			return labelName;
		}
	}
}
