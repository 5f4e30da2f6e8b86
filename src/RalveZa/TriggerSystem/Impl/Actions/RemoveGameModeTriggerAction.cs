/*
 * Removes the game mode of the type given in parameter 0 through the game mode manager, finishing
 * in the same step.
 */
using System;
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[ TriggerActionAttribute ( "RemoveGameMode", "Remove GameMode", "Camera", "Remove GameMode of type.", "    Remove GameMode type ({0})." ) ]
	public class RemoveGameModeTriggerAction : TriggerAction
	{
		public RemoveGameModeTriggerAction() :
			base() { }
		
		[Inject] public IGameModeManager gameModeManager { get; set; }
		
		[ TriggerParam ( 0, "Type?" ) ] private GameModeTypeEnum type { get { return GetParamValue <GameModeTypeEnum> ( 0 ); } }
		
		public override IEnumerator Execute()
		{
			gameModeManager.RemoveGameMode ( type );
			yield break;
		}
	}
}
