/*
 * Deploys the Senso units of players 0 and 1 during a splitscreen match intro. Execute reads both
 * spawn tiles, sets up and starts the intro view, then waits for each side to report ready before
 * spawning that side's unit, right side first and left side second. SpawnSenso resolves the unit
 * data from the player's match settings and deck. It then runs a create-unit command through the
 * player command service and polls a flag that the command's completion callback clears. Each
 * created unit is written to the data bank, and a ClientReady message follows if the battle
 * network service is running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RalveZa.TriggerSystem.Bridge;
using UnityEngine;
using RalveZa;

namespace RalveZa.TriggerSystem.Impl.Actions {
    [TriggerActionAttribute("DeploySplitscreen", "Deploy both Sensos", "Unit",
		"Deploy both Sensos in splitscreen.",
		"    Deploy both Sensos in splitscreen.")]
    public class DeploySplitscreenTriggerAction : TriggerAction {

		[Inject] public IPlayerCommandService playerCommandService { get; set; }
		[Inject] public IUnitDataProvider unitData { get; set; }
		[Inject] public IUnitIndicatorsService unitIndicatorsService { get; set; }
		[Inject] public ICurrentMatchService currentMatchService { get; set; }
		[Inject] public IMatchPlayers matchPlayers { get; set; }
		[Inject] public IMatchGridService matchGridService { get; set; }
		[Inject] public MatchIntroSplitscreen matchIntroSplitscreen { get; set; }
		[Inject] public IBattleNetworkService battleNetworkService { get; set; }

        /// <summary>
        /// Write-only. It stores the unit under the "LAST_CREATED_UNIT" data bank key, where other
        /// code reading that key can find it; the second spawn overwrites the first.
        /// </summary>
        private UnitModel lastCreatedUnit {
			set {
				dataBank.SetValue("LAST_CREATED_UNIT", value);
			}
		}
        
        public override IEnumerator Execute()
        {
            if (matchPlayers.currentPlayer.hqDeployedUnits.Count != 0) {
                // Silently end so we don't break the flow if for some reason
                // someone dispatched this signal twice.
                matchIntroSplitscreen.EndIntro();
                yield break;
            }

     		PlayerStateModel leftPlayer = matchPlayers.GetPlayer(0);
            TileModel leftSpawn = currentMatchService.currentMatch.GetSensoSpawnTile(leftPlayer);
            PlayerStateModel rightPlayer = matchPlayers.GetPlayer(1);
            TileModel rightSpawn = currentMatchService.currentMatch.GetSensoSpawnTile(rightPlayer);

            // The left side counts as local when player 0 is the local player. Names are looked up
            // by each player's id, not by index.
            matchIntroSplitscreen.SetLocalPlayer(leftPlayer == matchPlayers.localPlayer);
            matchIntroSplitscreen.SetPlayerNames(currentMatchService.currentMatch.players[leftPlayer.id].name, currentMatchService.currentMatch.players[rightPlayer.id].name);
            matchIntroSplitscreen.SetSpawnPositions(matchGridService.TileToWorld(leftSpawn.position), matchGridService.TileToWorld(rightSpawn.position));
            matchIntroSplitscreen.StartIntro();

            // Both sides poll the intro view once per frame. The right Senso spawns before the
            // left, so if rightSensoReady never turns true, neither unit spawns.
            while (!matchIntroSplitscreen.rightSensoReady) {
				yield return null;
			}
            yield return SpawnSenso(rightPlayer);

			while (!matchIntroSplitscreen.leftSensoReady) {
				yield return null;
			}
            yield return SpawnSenso(leftPlayer);

			// notify battle service we're ready
			if (battleNetworkService.isRunning) {
				// Sent once both spawn coroutines have finished, including when one of them ended
				// early after logging an error.
				battleNetworkService.SendMessage(new BattleNetworkMessage(BattleNetworkMessageType.ClientReady));
			}
        }

        /// <summary>
        /// Each failure below logs an error and ends only this coroutine; Execute then goes on with
        /// the other player.
        /// </summary>
        private IEnumerator SpawnSenso(PlayerStateModel playerOwner) {
            TileModel spawnTile = currentMatchService.currentMatch.GetSensoSpawnTile(playerOwner);
            if (spawnTile == null) {
                Logger.Error("No spawn tile!");
                yield break;
            }

            PlayerMatchSettingsModel playerMatchSettings = currentMatchService.currentMatch.settings.playerMatchSettings[playerOwner.id];
            // Only sensoClasses[0] is used, so the deck needs at least one senso class, and any
            // further classes are ignored.
            if (playerMatchSettings == null || playerMatchSettings.unitDeck == null || playerMatchSettings.unitDeck.sensoClasses.Count == 0) {
                Logger.Error("Unable to get senso class id!!!");
                yield break;
            }
            Dictionary<string, string> unitIdReference = playerMatchSettings.unitClassIdToUnitDataRefs;
            string sensoClassId = playerMatchSettings.unitDeck.sensoClasses[0];

            // A class id with no entry throws from the dictionary indexer; the check below covers
            // an id that is present but null or empty.
            var unitId =  unitIdReference[sensoClassId];
            if (string.IsNullOrEmpty(unitId)) {
                Logger.Error("Unable to retrieve senso id for class: " + sensoClassId);
                yield break;
            }

            UnitModel unitReference = unitData.allSensos[unitId];
            if (unitReference == null) {
                Logger.Error("Unable to retrieve unit data for unit id: " + unitId);
                yield break;
            }

			CreateUnitPlayerCommand createUnitPlayerCommand = playerCommandService.CreatePlayerCommand<CreateUnitPlayerCommand>();
			// The command takes the player's position in playerStates rather than the player's id.
			var playerIndex = currentMatchService.currentMatch.state.playerStates.IndexOf(playerOwner);
			createUnitPlayerCommand.HackyInitWithOverrides(unitReference.id, unitReference.selectedOrDefaultSkin, spawnTile.uid, playerIndex, -1, false, -1, -1);
			// The unit is flagged as deployed from a trigger only in non-PVP matches.
			createUnitPlayerCommand.deployedFromTrigger = !currentMatchService.IsPVPMatch();

			// The flag is set before Execute so that a completion callback running synchronously
			// inside Execute is not overwritten. Both SpawnSenso runs share this flag; they run
			// one after the other, never together.
			waitingForCommandToComplete = true;
			playerCommandService.Execute(createUnitPlayerCommand, CreateUnitPlayerCommandDone);
			while (waitingForCommandToComplete) {
                yield return null;
            }

			UnitModel unit = createUnitPlayerCommand.commandResult.unitCreated;
			if (unit == null)
			{
                Logger.Error("Failed to spawn unit!");
				yield break;
			}
			this.lastCreatedUnit = unit;

			// The ready indicator is set only when this player is both the local player and the
			// current player.
			if (playerOwner == matchPlayers.localPlayer && matchPlayers.currentPlayer == matchPlayers.localPlayer) {
                unitIndicatorsService.SetUnitReadyState(unit, true);
			}
        }
    
		private bool waitingForCommandToComplete;
		/// <summary>
		/// Ignores the command argument; the result is read from the command object kept by
		/// SpawnSenso.
		/// </summary>
		void CreateUnitPlayerCommandDone(IPlayerCommand command) {
			waitingForCommandToComplete = false;
		}
    }
}
