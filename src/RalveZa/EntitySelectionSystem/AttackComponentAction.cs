/*
 * Drives the player's attack targeting for the current unit. Init filters the unit's attack range
 * to enemy tiles, draws reticles, highlights tiles worth attacking and wires a TileClickFlow. A
 * menu action can switch to a second flow over all tiles in range, which enters Aoe mode for area
 * attacks. A target click moves or reverts the unit as canMoveAndAct allows, then
 * SelectAttackTarget previews an AttackUnitPlayerCommand to show damage, displacement and the
 * attack arrow. A confirming click builds the command again and executes it, while currentMode
 * decides which flow is reset and whether non-enemy tiles are accepted.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ZeroFormatter.Internal;

namespace RalveZa.EntitySelectionSystem
{
	public class AttackComponentAction : ComponentAction<AttackComponentModel>
	{
		[Inject]
		public ICurrentMatchService currentMatchService { get; set; }
		[Inject]
		public PlayerPreviewingActionSignal playerPreviewingActionSignal { get; set; }
		[Inject]
		public PlayerConfirmedActionSignal playerConfirmedActionSignal { get; set; }
		[Inject]
		public PlayerCanceledActionSignal playerCanceledActionSignal { get; set; }
		[Inject]
		public IAudioService audioService { get; set; }

		[Inject]
		public ICombatCalculations combatCalculations { get; set; }

		[Inject]
		public IUnitTraitService unitTraitService { get; set; }

		/// <summary>
		/// Normal-target flow, limited to enemy tiles in attack range and set up in Init.
		/// </summary>
		private TileClickFlow tileClickFlow;
		/// <summary>
		/// Flow over every tile in range; its tiles and listeners are only set up once the attack
		/// menu action is clicked.
		/// </summary>
		private TileClickFlow aoeTileClickFlow;
		private AttackUnitAction normalAttackAction;

		enum AttackMode
		{
			Normal = 0,
			Aoe
		}

		/// <summary>
		/// Normal accepts only enemy-occupied tiles as targets; Aoe accepts any tile and makes
		/// ResetSelectedTile reset the area flow instead.
		/// </summary>
		AttackMode currentMode;

		/// <summary>
		/// Cached audio info, shared by all instances and fetched from the audio service on the
		/// first attack click.
		/// </summary>
		private static AudioInfoVO audioInfoAttack;
		private static AudioInfoVO audioInfoDeployAttack;

		public AttackComponentAction() { }

		public override void Init()
		{
			UnitModel unit = blackboard.unitManager.currentUnit;
			base.Init();
			currentMode = AttackMode.Normal;
			// Both flows are created on every Init, before the canAttack check, so CleanUp can
			// call CleanUp on them even when the unit cannot attack.
			aoeTileClickFlow = new TileClickFlow(blackboard.tileClickManager);
			tileClickFlow = new TileClickFlow(blackboard.tileClickManager);

			if (unit.canAttack())
			{
				TileModelCollection attackRange = blackboard.unitRangeViewManager.GetUnitAttackRange();

				// In deploy mode, a unit that cannot move and act gets an empty range, so no
				// target is offered.
				if (blackboard.isDeployMode && !associatedComponent.canMoveAndAct)
				{
					attackRange = new TileModelCollection();
				}

				// Keeps only tiles holding an enemy unit other than the attacker.
				attackRange = (TileModelCollection)attackRange.Where(t => t.unit != null && t.unit != unit && t.unit.IsEnemy(unit)).ToList();

				// This subset only gets the good-target highlight; every enemy tile in range stays
				// clickable.
				TileModelCollection targetTiles = FindFavorableAttackTiles(attackRange);

				tileClickFlow.SetupTiles(attackRange);
				tileClickFlow.tileClicked.AddListener(OnAttackTileClicked);
				tileClickFlow.confirmTileClicked.AddListener(OnConfirmMove);
				tileClickFlow.unrelatedTileClicked.AddListener(OnTileClicked);

				blackboard.unitRangeViewManager.ShowAttackReticles(attackRange, blackboard.unitPathAndLocationManager.originalUnitLocationTile);
				blackboard.unitRangeViewManager.HighlightGoodTargets(unit, targetTiles);

				normalAttackAction = new AttackUnitAction();
				normalAttackAction.associatedComponent = associatedComponent;

				// The area-targeting menu action is added only outside deploy mode, when the last
				// range entry exceeds 1 and the aoe offset list has more than one entry. For
				// example, range [1,2,3] with a multi-tile aoe qualifies, while range [1] never
				// does.
				if (associatedComponent.range.Last() > 1 && !blackboard.isDeployMode && associatedComponent.aoe.Count > 1)
				{
					blackboard.actionMenuManager.AddAction(normalAttackAction, OnAttackActionClicked);
				}
			}
		}

		/// <summary>
		/// Filters the given collection of tiles by attacks where the target probably will kill the attacker during counterattack.
		/// </summary>
		/// <returns>a favorable attack target collection.</returns>
		/// <param name="inputTiles">Input tiles.</param>
		private TileModelCollection FindFavorableAttackTiles(TileModelCollection inputTiles)
		{
			UnitModel attacker = blackboard.unitManager.currentUnit;
			TileModelCollection suggestions = new TileModelCollection();
			foreach (var tile in inputTiles)
			{
				UnitModel target = tile.unit;
				if (this.IsAttackFavorable(attacker, target))
				{
					suggestions.AddTile(tile);
				}
			}
			return suggestions;
		}

		/// <summary>
		/// Checks whether attack is favourable. 
		/// </summary>
		/// <returns><c>true</c>, if attack is favourable, <c>false</c> otherwise.</returns>
		/// <param name="attacker">Attacker.</param>
		/// <param name="target">Target.</param>
		private bool IsAttackFavorable(UnitModel attacker, UnitModel target)
		{

			if (attacker.attackComponent == null)
			{
				return false;
			}

			AttackTraitStats attackStats = this.unitTraitService.GetAttackTraitStats(attacker, target);

			// Trait check must be done first as to not accidently remove units with traits applied from the feature
			bool hasPositiveTrait = (attackStats.numPositive > 0);
			if (hasPositiveTrait) {
				return true;
			}

			// Buildings without a positive trait are never suggested.
			if (target.isBuilding) {
				return false;
			}

			// Range trait included area: Melee vs. Ranger
			// Melee attacker vs. Ranger; only show border on enemy ranger if attacker does not have a trait
			if (attacker.attackComponent.range.Count == 1 &&
				attacker.attackComponent.range [0] == 1 &&
				target.attackComponent != null &&
				target.attackComponent.range.Count > 0 &&
				target.attackComponent.range [0] > 1) {
				return true;

				// Ranger attacker vs. Melee; always show border on Melee enemy, even if attacker has trait
			} else if (attacker.attackComponent.range.Count > 0 &&
				attacker.attackComponent.range [0] > 1 &&
				target.attackComponent != null &&
				target.attackComponent.range.Count == 1 &&
				target.attackComponent.range [0] == 1) {
				return true;
			}

			//If this is a multihit check for armor
			if (attacker.attackComponent.nrOfSalvos > 1)
			{
				ArmorComponentModel targetArmorComponent = target.GetComponent<ArmorComponentModel >();

				//if the target has an armor component which is not yet charged then it is a valid target for this attack
				if (targetArmorComponent != null &&
					targetArmorComponent.armorCharges > 0)
				{
					return true;
				}
			}

			// Create command to preview attack
			List<int> targets = new List<int>{ Convert.ToInt32(target.uid) };
			// The preview uses a fresh command aimed only at this target. When the target tile is
			// out of attack distance from the attacker's tile, the best attack path is added as
			// movement; otherwise the command's own path uids are used.
			var command = blackboard.commandManager.CreateCommand<AttackUnitPlayerCommand>();
			command = command.Init (targets, target.currentTile.uid, associatedComponent.id);

			SwfPath path = null;
			if (!associatedComponent.IsTileInAttackDistance(attacker.currentTile, target.currentTile))
			{
				path = blackboard.movementPathManager.GetBestAttackPath(attacker, target.currentTile, associatedComponent);
			}
			List<int> moves = path != null ? path.pathTiles.GetPathUids() : command.pathUids;
			command.InitMovement(attacker.uid, moves);

			// PreView simulates the attack against the current match. Both health checks below
			// read only the first affected target of the first per-attack result.
			var commandResult = (AttackUnitCommandResult)command.PreView(currentMatchService.currentMatch);

			//If the attacker would be dead, no point in going for this attack!
			if (commandResult.attackUnitCommandPerAttackResult [0].affectedTargets [0].attackerUnitFinalHealth < 1)
			{
				return false;
			}

			//First things first, if the target is going to die, it is favorable
			if (((DamageAffectedTarget)commandResult.attackUnitCommandPerAttackResult [0].affectedTargets [0]).targetUnitFinalHealth < 1)
			{
				return true;
			}

			//Ok so now if the target will NOT die, it MIGHT still be favourable
			bool hasAttackerAsTarget = false;
			// A later result whose first affected target is the attacker is treated as a
			// counterattack. If any such counterattack neither breaks nor pierces armor and deals
			// 0 damage, the attack is favorable. If counterattacks exist but all of them hurt, the
			// method falls through to false.
			foreach (var result in commandResult.attackUnitCommandPerAttackResult)
			{
				if (result.affectedTargets.Count == 0) { continue; }

				//if the target will also attack and the attack will do any damage (or break the armor) we should suggest the move
				if (result.affectedTargets [0].targetUnit == attacker) {
					hasAttackerAsTarget = true;
					var AttackResult = result.affectedTargets [0] as DamageAffectedTarget;
					bool armorBroken = AttackResult.attackDamageResult.attackResultType == AttackResultType.ARMOR_PIERCED || AttackResult.attackDamageResult.attackResultType == AttackResultType.ARMOR_BROKEN;
					if (!armorBroken && AttackResult.attackDamageResult.finalDamage == 0) {
						return true;
					}
				}
			}

			//The target will not attack the attacker! Unthinkable! Show this tile!
			if (!hasAttackerAsTarget)
			{
				return true;
			}

			return false;

		}

		/// <summary>
		/// Tears down both flows and the good-target highlights, then dispatches the cancel signal.
		/// </summary>
		public override void CleanUp()
		{
			base.CleanUp();
			aoeTileClickFlow.CleanUp();
			tileClickFlow.CleanUp();
			blackboard.unitRangeViewManager.ClearGoodTargetHighlights();
			playerCanceledActionSignal.Dispatch();
		}

		/// <summary>
		/// Switches to targeting every tile in range from the unit's current location. A unit that
		/// cannot move and act and has already moved only gets its movement path cleared, and the
		/// switch is skipped. Otherwise the current highlights, tile listeners and action menu are
		/// pushed onto their stacks before the new range is shown.
		/// </summary>
		private void OnAttackActionClicked(IMatchAction attackAction, bool isActive)
		{
			UnitModel unit = blackboard.unitManager.currentUnit;
			bool cannotMoveAndAct = !unit.attackComponent.canMoveAndAct;
			if (cannotMoveAndAct && blackboard.unitPathAndLocationManager.HasUnitMoved())
			{
				blackboard.movementPathManager.CleanUp();
			}

			if (!cannotMoveAndAct || !blackboard.unitPathAndLocationManager.HasUnitMoved())
			{
				GridModel grid = this.currentMatchService.currentMatch.map.grid;
				TileModel tileAtCurrentLocation = blackboard.unitPathAndLocationManager.currentLocation;
				TileModelCollection tilesInAttackRange = grid.GetTilesInRange (tileAtCurrentLocation.position, associatedComponent.range);
				blackboard.unitRangeViewManager.PushHighlights();
				blackboard.unitRangeViewManager.ShowAttackRange(tilesInAttackRange, tileAtCurrentLocation);

				// Listeners are pushed before the area flow registers its own.
				blackboard.tileClickManager.PushTileListenersToStack();
				aoeTileClickFlow.SetupTiles(tilesInAttackRange);
				aoeTileClickFlow.tileClicked.AddListener(OnTileInAttackRangeClicked);
				aoeTileClickFlow.confirmTileClicked.AddListener(OnConfirmMove);
				blackboard.actionMenuManager.PushActionsStack();

				// Non-area components stay in Normal mode, so even this flow only accepts enemy
				// tiles in SelectAttackTarget and OnConfirmMove.
				if (associatedComponent.IsAoeAttack())
				{
					// Enable aoe
					currentMode = AttackMode.Aoe;
				}

				blackboard.reticleVisualsManager.HideAttackArrow();
				blackboard.unitRangeViewManager.HideAttackTeleport();
				blackboard.reticleVisualsManager.ClearDamagePreview();
			}
		}

		// Aoe tileClicked
		private void OnTileInAttackRangeClicked(TileModel tileModel)
		{
			SelectAttackTarget(tileModel);
		}

		// TileClickFlow tileClicked
		protected void OnAttackTileClicked(TileModel tile)
		{
			// Clears any area-flow selection before handling a normal-flow click.
			aoeTileClickFlow.ResetSelectedTile();
			UnitModel currentUnit = blackboard.unitManager.currentUnit;
			TileModel originalLocation = blackboard.unitPathAndLocationManager.originalUnitLocationTile;
			TileModel currentLocation = blackboard.unitPathAndLocationManager.currentLocation;

			if (blackboard.isDeployMode)
			{
				// The ?? assignment fetches the audio info once and then reuses the static field;
				// deploy mode plays a different sound.
				audioService.PlayFX(audioInfoDeployAttack ?? (audioInfoDeployAttack = audioService.GetAudioInfo(-1419189936)));
			}
			else
			{
				audioService.PlayFX(audioInfoAttack ?? (audioInfoAttack = audioService.GetAudioInfo(1026911128)));
			}


			// If in attack distance and not trying to attack other unit
			if (associatedComponent.IsTileInAttackDistance(currentLocation, tile) && (currentLocation.unit == null || currentLocation.unit == currentUnit) && (!blackboard.isDeployMode || blackboard.unitPathAndLocationManager.HasUnitMoved()))
			{
				// In this branch the tile is in attack distance from the current location, that
				// location is empty or holds the attacker, and the unit is either outside deploy
				// mode or has moved. A unit that cannot move and act is first snapped back to its
				// original tile, and its walk range is redrawn, before the preview.
				if (!associatedComponent.canMoveAndAct && blackboard.unitPathAndLocationManager.HasUnitMoved())
				{
					blackboard.unitPathAndLocationManager.RevertUnitLocation();
					blackboard.movementPathManager.ClearMovementPath();

					TileModelCollection walkRange = blackboard.unitRangeViewManager.GetWalkableTiles();
					blackboard.unitRangeViewManager.SetMovementRange(walkRange, blackboard.unitPathAndLocationManager.originalUnitLocationTile);
				}

				SelectAttackTarget(tile);
				// If can move and order is not set to deploy and unit hasn't moved:
			}
			else if (associatedComponent.canMoveAndAct)
			{
				// Set path to best attack coordinates
				if (blackboard.movementPathManager.ShowBestAttackPath(associatedComponent, originalLocation, tile, currentUnit))
				{
					// A unit that can move and act gets a path to the best attack position from
					// its original tile; without a path, the selection is reset and an error is
					// logged.
					SelectAttackTarget(tile);
				}
				else
				{
					tileClickFlow.ResetSelectedTile();
					Logger.Error("Could not find path to target tile");
				}
				// Else just set attack
			}
			else
			{
				// A unit that cannot move and act and is out of distance is reverted to its
				// original tile if it moved, then previewed from there.
				if (blackboard.unitPathAndLocationManager.HasUnitMoved())
				{
					blackboard.unitPathAndLocationManager.RevertUnitLocation();
					blackboard.movementPathManager.ClearMovementPath();

					TileModelCollection walkRange = blackboard.unitRangeViewManager.GetWalkableTiles();
					blackboard.unitRangeViewManager.SetMovementRange(walkRange, blackboard.unitPathAndLocationManager.originalUnitLocationTile);
				}

				SelectAttackTarget(tile);
			}
			// Dispatched after every click, including when SelectAttackTarget returned early or no
			// path was found.
			playerPreviewingActionSignal.Dispatch();
		}

		/// <summary>
		/// Invoke a preview for the attack.
		/// </summary>
		/// <param name="selectedTile">Current selected tile</param>
		private void SelectAttackTarget(TileModel selectedTile)
		{
			blackboard.reticleVisualsManager.HideAttackArrow();
			UnitModel unit = blackboard.unitManager.currentUnit;
			if (currentMode == AttackMode.Normal)
			{
				if (selectedTile.unit == null || !selectedTile.unit.IsEnemy(unit))
				{
					return;
				}
			}

			// In deploy mode nothing is previewed until the deployed unit has moved; the clicked
			// tile is deselected instead.
			if (blackboard.isDeployMode && !blackboard.unitPathAndLocationManager.HasUnitMoved())
			{
				ResetSelectedTile();
				return;
			}

			blackboard.reticleVisualsManager.ClearDamagePreview();

			if (associatedComponent.IsAoeAttack())
			{
				ShowAoeReticles(selectedTile);
			}

			MapModel map = currentMatchService.currentMatch.map;
			// Targets are the uids of enemy units on the tiles at the aoe offsets around the
			// selected tile. In Aoe mode this list can be empty, and then no damage preview is
			// drawn.
			TileModelCollection aoeTiles = (TileModelCollection)map.grid.GetTilesByOffset(selectedTile.position, associatedComponent.aoe).ToList();
			List<int> targets = aoeTiles.Select(t => t.unit).Where(u => u != null && u.IsEnemy(unit)).Select(u => Convert.ToInt32(u.uid)).ToList();

			var command = blackboard.commandManager.CreateCommand<AttackUnitPlayerCommand>();
			command = command.Init (targets, selectedTile.uid, associatedComponent.id);

			// Uses the current move-and-act path when one exists, otherwise the command's own path
			// uids.
			List<int> moves = blackboard.movementPathManager.moveAndActionPath != null ? blackboard.movementPathManager.moveAndActionPath.pathTiles.GetPathUids() : command.pathUids;
			command.InitMovement(unit.uid, moves);
			var damageResult = (AttackUnitCommandResult)command.PreView(currentMatchService.currentMatch);

			if (targets.Count > 0)
			{
				blackboard.reticleVisualsManager.ShowDamagePreview(associatedComponent, selectedTile, damageResult);
			}

			ShowTeleportPreview(damageResult);

			TileModel tileAtCurrentLocation = blackboard.unitPathAndLocationManager.currentLocation;
			blackboard.reticleVisualsManager.ShowAttackArrow(tileAtCurrentLocation, selectedTile);
			blackboard.selectionProvider.visualUnitTileActionSignal.Dispatch(selectedTile);

			blackboard.unitRangeViewManager.ClearGoodTargetHighlights();

			// If unit cannot move and act at once, remove the movement path to keep the view clean
			if (!associatedComponent.canMoveAndAct)
			{
				blackboard.movementPathManager.CleanUp();
			}
		}

		/// <summary>
		/// Checks every attacker component result of every affected target for displacement. The
		/// destination tile is marked whenever it differs from that target's own tile.
		/// </summary>
		private void ShowTeleportPreview(AttackUnitCommandResult commandResult)
		{
			MapModel map = currentMatchService.currentMatch.map;
			//Show the movement for the new displacement action
			foreach (AttackUnitCommandPerAttackResult attackResult in commandResult.attackUnitCommandPerAttackResult)
			{
				foreach (AffectedTarget target in attackResult.affectedTargets)
				{
					foreach (ComponentResult componentRes in target.attackerComponentResults)
					{
						if (componentRes is DisplacementComponentResult)
						{
							DisplacementComponentResult displacementResult = componentRes as DisplacementComponentResult;
							TileModel targetTile = map.grid.GetTileByUid(displacementResult.dstTileUid);
							if (targetTile.uid != target.targetTile.uid)
							{
								TileModelCollection targetTileCollection = new TileModelCollection();
								targetTileCollection.AddTile(targetTile);
								blackboard.unitRangeViewManager.ShowAttackTeleport(targetTileCollection, targetTile);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Resets whichever flow currentMode marks as active.
		/// </summary>
		private void ResetSelectedTile()
		{
			if (currentMode == AttackMode.Aoe)
			{
				aoeTileClickFlow.ResetSelectedTile();
			}
			else
			{
				tileClickFlow.ResetSelectedTile();
			}
		}

		/// <summary>
		/// Reticles cover every enemy tile in the area, including the selected one. The extra
		/// damage previews go only to enemies on the other tiles, since SelectAttackTarget previews
		/// the selected tile through ShowDamagePreview.
		/// </summary>
		private void ShowAoeReticles(TileModel selectedTile)
		{
			UnitModel currentUnit = blackboard.unitManager.currentUnit;
			MapModel map = currentMatchService.currentMatch.map;
			TileModelCollection aoeTiles = (TileModelCollection)map.grid.GetTilesByOffset(selectedTile.position, associatedComponent.aoe).ToList();
			blackboard.reticleVisualsManager.ClearAdditionalTargets();
			blackboard.unitRangeViewManager.ShowAoe(aoeTiles, selectedTile);

			List<UnitModel> aoeUnits = aoeTiles.Where(t => t.unit != null && t != selectedTile && t.unit.IsEnemy(currentUnit)).Select(t => t.unit).ToList();
			TileModelCollection attackTiles = (TileModelCollection)aoeTiles.Where(t => t.unit != null && t.unit.IsEnemy(currentUnit)).ToList();
			blackboard.unitRangeViewManager.ShowAttackReticles(attackTiles, selectedTile);
			blackboard.reticleVisualsManager.SetDamagePreviewOnUnit(aoeUnits, associatedComponent);
		}

		/// <summary>
		/// Handles clicks on tiles the normal flow does not track. It clears the preview and
		/// selection, and a click inside movement range either resets the area marking for area
		/// attacks or recomputes the good-target highlights for the others.
		/// </summary>
		private void OnTileClicked(TileModel tileModel)
		{
			blackboard.reticleVisualsManager.ClearDamagePreview();
			blackboard.reticleVisualsManager.HideAttackArrow();
			blackboard.unitRangeViewManager.HideAttackTeleport();

			ResetSelectedTile();

			if (associatedComponent.IsAoeAttack() && blackboard.unitManager.currentUnit.activeRange.IsLocationInMovementRange(tileModel))
			{
				blackboard.reticleVisualsManager.ClearAdditionalTargets();
				blackboard.unitRangeViewManager.ResetAoeTiles();
			}
			else if (blackboard.unitManager.currentUnit.activeRange.IsLocationInMovementRange(tileModel))
			{
				//Highlight PROBABLY favorable tiles to attack using the same logic the AI will use.
				UnitModel attacker = blackboard.unitManager.currentUnit;
				TileModelCollection attackRange = blackboard.unitRangeViewManager.GetUnitAttackRange();

				attackRange = (TileModelCollection)attackRange.Where(t => t.unit != null && t.unit != attacker && t.unit.IsEnemy(attacker)).ToList();

				TileModelCollection targetTiles = FindFavorableAttackTiles(attackRange);
				blackboard.unitRangeViewManager.HighlightGoodTargets(attacker, targetTiles);
			}
		}

		/// <summary>
		/// Repeats the Normal-mode enemy check, then builds the command with the same aoe target
		/// list as the preview, signals confirmation and executes it.
		/// </summary>
		private void OnConfirmMove(TileModel tile)
		{
			UnitModel unit = blackboard.unitManager.currentUnit;
			if (currentMode == AttackMode.Normal)
			{
				if (tile.unit == null || !tile.unit.IsEnemy(unit))
				{
					return;
				}
			}

			if (associatedComponent.IsAoeAttack())
			{
				blackboard.unitRangeViewManager.ClearAoe();
			}

			blackboard.unitRangeViewManager.ClearGoodTargetHighlights();
			blackboard.unitRangeViewManager.HideAttackTeleport();

			MapModel map = currentMatchService.currentMatch.map;
			TileModelCollection aoeTiles = (TileModelCollection)map.grid.GetTilesByOffset(tile.position, associatedComponent.aoe).ToList();
			List<int> targets = aoeTiles.Select(t => t.unit).Where(u => u != null && u.IsEnemy(unit)).Select(u => Convert.ToInt32(u.uid)).ToList();

			var command = blackboard.commandManager.CreateCommand<AttackUnitPlayerCommand>();
			command = command.Init (targets, tile.uid, associatedComponent.id);

			playerConfirmedActionSignal.Dispatch();
			blackboard.commandManager.ExecuteCommand(command);
		}
	}
}
