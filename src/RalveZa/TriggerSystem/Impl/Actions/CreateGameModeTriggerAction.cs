/*
 * Asks the game mode manager to create a game mode of the type named by the single enum trigger
 * parameter.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("CreateGameMode", "Create GameMode", "Camera", "Create GameMode of type.",
        "    Create GameMode type ({0}).")]
    public class CreateGameModeTriggerAction : TriggerAction
    {
        [TriggerParam(0, "Type?")]
        private GameModeTypeEnum type
        {
            get { return GetParamValue<GameModeTypeEnum>(0); }
        }
        
        [Inject]
        public IGameModeManager gameModeManager {get;set;}

        /// <summary>
        /// Creates the mode and completes at once.
        /// </summary>
        public override IEnumerator Execute()
        {
            // The type is read from parameter slot 0 as GameModeTypeEnum at the moment of this
            // call.
            gameModeManager.CreateGameMode(type);
            
            yield break;
        }
    }
}
