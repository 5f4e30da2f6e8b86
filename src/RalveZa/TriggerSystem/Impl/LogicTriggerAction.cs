/*
 * Base class for flow-control actions, which work through ExecuteLogic and PostExecute with the
 * trigger, using the index stored by InitLogic. Their coroutine Execute does no work.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl
{
	public abstract class LogicTriggerAction : TriggerAction
	{
		public int logicIndex;
		
		protected LogicTriggerAction ()
		{
			
		}

		public virtual void InitLogic ( int index )
		{
			logicIndex = index;			
		}
		
		public virtual int ExecuteLogic ( SwfTrigger trigger )
		{
			return logicIndex;
		}
		
		public virtual int PostExecute ( SwfTrigger trigger )
		{
			return trigger.currentIndex;
		}
		
		//	make FaF only
		public override IEnumerator Execute()
		{
			yield break;
		}
	}
}
