/*
 * Deploys the current player's senso onto that player's senso spawn tile. It works through a chain
 * of lookups: spawn tile, the player's match settings and deck, the first senso class, the unit id
 * mapped to that class, then the senso's unit data. Any missing link logs an error and ends the
 * action. Otherwise it executes a create-unit player command and yields each frame until the
 * command's callback clears a flag. It then stores the created unit in the data bank under
 * "LAST_CREATED_UNIT" and, for the local player only, marks the unit as ready.
 */
using System.Collections;
using RalveZa.Utils;
using UnityEngine;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("DeploySelectedSenso", "Deploy selected Senso", "Unit", "Deploy selected Senso.",
        "    Deploy selected Senso.")]
    public class DeploySelectedSensoTriggerAction : TriggerAction
    {
        [Inject]
        public IPlayerCommandService playerCommandService {get;set;}
        
        [Inject]
        public IUnitDataProvider unitData {get;set;}
        [Inject]
        public IUnitIndicatorsService unitIndicatorsService { get;  set; }
        
        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }
        
        [Inject]
        public IMatchPlayers matchPlayers { get; set; }

        private bool waitingForCommandToComplete;
        private UnitModel unit;
        
        /// <summary>
        /// This property can only be set and writes straight to the shared data bank.
        /// </summary>
        private UnitModel lastCreatedUnit
        {
            set { dataBank.SetValue("LAST_CREATED_UNIT", value, false); }
        }

        public override IEnumerator Execute()
        {
            // The player whose turn it currently is in the match state is the one who deploys,
            // whoever that is.
            PlayerStateModel currentPlayer = currentMatchService.currentMatch.state.currentPlayerState;
            
            TileModel spawnTile = currentMatchService.currentMatch.GetSensoSpawnTile(currentPlayer);
            if (spawnTile == null)
            {
                Logger.Error("No spawn tile!");
                yield break;
            }

            // The settings are indexed by player id and may be null, so they are checked together
            // with the deck and its senso list.
            var playerMatchSettings = currentMatchService.currentMatch.settings.playerMatchSettings[currentPlayer.id];
            if (playerMatchSettings == null
                || playerMatchSettings.unitDeck == null
                || playerMatchSettings.unitDeck.sensoClasses.Count == 0)
            {
                Logger.Error("Unable to get senso class id!!!");
                yield break;
            }

            var unitIdReference = playerMatchSettings.unitClassIdToUnitDataRefs;
            // Only the first senso class in the deck is used; any others are ignored here.
            string sensoClassId = playerMatchSettings.unitDeck.sensoClasses[0];
            // This maps the deck's class id to a unit data id. An empty or null result stops the
            // action at the next check.
            var unitId = unitIdReference[sensoClassId];
            if (string.IsNullOrEmpty(unitId))
            {
                Logger.Error("Unable to retrieve senso id for class: " + sensoClassId);
                yield break;
            }

            var unitReference = unitData.allSensos[unitId];
            if (unitReference == null)
            {
                Logger.Error("Unable to retrieve unit data for unit id: " + unitId);
                yield break;
            }
            {
                var createUnitPlayerCommand = playerCommandService.CreatePlayerCommand<CreateUnitPlayerCommand>();
                // The unit's selected skin is used, or its default skin when none is selected, and
                // the unit is placed on the spawn tile found above by its uid.
                createUnitPlayerCommand.Init(unitReference.id, unitReference.selectedOrDefaultSkin, spawnTile.uid);

                // When in a PVE mission, allow unlocking everything via triggers
                createUnitPlayerCommand.deployedFromTrigger = currentMatchService.IsPVPMatch() ? false : true; 

                // The flag is raised before Execute so that a callback fired synchronously inside
                // Execute is not overwritten afterwards, which would leave the loop below waiting
                // forever.
                waitingForCommandToComplete = true;
                playerCommandService.Execute(createUnitPlayerCommand, CreateUnitPlayerCommandDone);

                while (waitingForCommandToComplete)
                {
                    yield return null;
                }

                // This reads the command's result after the callback; when no unit was created it
                // is null.
                var unit = createUnitPlayerCommand.commandResult.unitCreated;
                // A missing unit is only logged, and execution continues, so null is then written
                // to the data bank and passed to the indicator service.
                if (unit == null)
                {
                    Logger.Error("Failed to spawn unit!");
                }

                lastCreatedUnit = unit;

                // The comparison is by reference against the local player model, so ready
                // indicators are only set for the player on this device.
                if (currentPlayer == matchPlayers.localPlayer)
                {
                    unitIndicatorsService.SetUnitReadyState(unit, true);
                }
            }
        }

        /// <summary>
        /// This is passed as the Execute callback; the command argument is ignored and the call
        /// only releases the wait loop in Execute.
        /// </summary>
        private void CreateUnitPlayerCommandDone(IPlayerCommand command)
        {
            waitingForCommandToComplete = false;
        }
    }
}
