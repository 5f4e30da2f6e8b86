/*
 * Halts the running trigger: ExecuteLogic logs the stop, calls the trigger's Stop and returns its
 * own logic index.
 */
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[ TriggerActionAttribute ( "StopTriggerAction", "Stop trigger logic", "Logic", "Stop trigger logic.", "Stop" ) ]
	public class SendStopTriggerTriggerAction : LogicTriggerAction
	{
		public SendStopTriggerTriggerAction() :
			base() { }

		public override int ExecuteLogic ( SwfTrigger trigger )
		{	
			Logger.Log ( trigger.triggerName + ": Stop", TriggerLoggerLevel.TriggerSystem );	
			trigger.Stop ();		
			return logicIndex;
		}
	}
}
