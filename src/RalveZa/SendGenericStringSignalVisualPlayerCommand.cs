/*
 * Plays no visuals: the coroutine ends immediately, so the command completes in the same frame.
 */
using System.Collections;

namespace RalveZa
{
	public class SendGenericStringSignalVisualPlayerCommand : VisualPlayerCommand
	{
		public SendGenericStringSignalVisualPlayerCommand()
		{
		}
		public override IEnumerator PlayCommandVisuals(IPlayerCommandResult commandResult, PlayerCommandExecutionMode visualMode)
		{
			yield break;
		}
	}
}
