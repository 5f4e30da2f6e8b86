/*
 * A registered trigger action with no effect: Execute ends on its first step, doing no work and
 * taking no frames.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[ TriggerActionAttribute ( "MoveBrickToDailyQuestPosition", "Move brick to daily quest position on home screen - DEPRECATED", "UI", "Move brick to daily quest position on home screen - DEPRECATED", "    Move brick to daily quest position on home screen - DEPRECATED"  ) ]
	public class MoveBrickToDailyQuestPositionTriggerAction : TriggerAction
	{
		public MoveBrickToDailyQuestPositionTriggerAction() :
			base() { }
		
		public override IEnumerator Execute()
		{
			yield break;
		}

	}
}
