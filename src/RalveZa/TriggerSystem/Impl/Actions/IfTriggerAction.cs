/*
 * Opens an if block in a trigger. ExecuteLogic hands its own index and the configured condition
 * number to the trigger, and PostExecute logs the block's end.
 */
using UnityEngine;
using RalveZa.TriggerSystem.Bridge;

namespace  RalveZa.TriggerSystem.Impl.Actions
{
	[ TriggerActionAttribute ( "IfTriggerAction", "If trigger logic", "Logic", "If trigger logic.", "If (Condition #{0})." ) ]
	public class IfTriggerAction : LogicTriggerAction
	{
		public IfTriggerAction() :
		base() { }
		
		[ TriggerParam ( 0, "ConditionIndex" ) ] private int conditionIndex { get { return GetParamValue <int> ( 0 ); } }
		
		public override int ExecuteLogic ( SwfTrigger trigger )
		{
			return trigger.Execute_IfAndElseIf ( logicIndex, conditionIndex ); 
		}
		
		public override int PostExecute ( SwfTrigger trigger )
		{
			Logger.Log ( trigger.triggerName + ": EndIf (post)", TriggerLoggerLevel.TriggerSystem );
			// Returns its own index, where the base class returns the trigger's current index.
			return logicIndex;
		}
	}
}
