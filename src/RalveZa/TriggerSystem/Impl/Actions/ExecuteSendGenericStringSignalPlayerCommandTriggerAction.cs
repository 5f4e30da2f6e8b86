/*
 * Wraps a free-form string from trigger parameter 0 in a send-generic-string-signal player
 * command. Init passes the string on unchanged and always returns true, so the command carries
 * exactly the text configured on the trigger.
 */
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{	
	[ TriggerActionAttribute ( "ExecuteSendGenericStringSignalPlayerCommandTriggerAction", "Create send generic string signal player command", "Commands", "Create send generic string signal player command.", "    Create send generic string signal player command, sending generic string ({0})." ) ]
	public class ExecuteSendGenericStringSignalPlayerCommandTriggerAction : ExecutePlayerCommandTriggerAction <SendGenericStringSignalPlayerCommand>
	{
		public ExecuteSendGenericStringSignalPlayerCommandTriggerAction() :
			base() { }
		
		[ TriggerParam ( 0, "GenericString" ) ] private string genericString { get { return GetParamValue <string> ( 0 ); } }
		
		protected override bool Init ( SendGenericStringSignalPlayerCommand playerCommand )
		{
			playerCommand.Init(genericString);
			return true;
		}
	}
}
