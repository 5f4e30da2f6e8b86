/*
 * Keeps track of which tile highlights are shown for the selected unit and draws them through the
 * injected tile highlights view. Most show and set calls build a HighlightEntry of tiles, aim tile
 * and type, then pass it to SetHighlight, which picks a look for each tile and records the entry
 * in highlightEntries. Named fields keep the movement, attack, heal and AOE entries so each can be
 * cleared on its own. AOE tiles are painted directly, and clearing or moving them repaints or
 * hides the recorded entries underneath. PushHighlights and PopHighlights save and restore the
 * whole set on a stack.
 */
using strange.extensions.signal.impl;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RalveZa;
using UnityEngine;

namespace RalveZa.EntitySelectionSystem
{
	/// <summary>
	/// Reads the current unit, the selection and the other managers through the inherited
	/// blackboard, which is the controller passed to Setup.
	/// </summary>
	public class UnitRangeViewManager : MoveOrActionManager
	{
		/// <summary>
		/// Dispatched by SetMovementRange with the new tiles only when a previous range is
		/// replaced, not the first time; CleanUp swaps in a fresh signal, so every listener added
		/// before is dropped.
		/// </summary>
		public Signal<TileModelCollection> onMovementRangeChanged = new Signal<TileModelCollection>();

		[Inject(NamedInjection.TILE_HIGHLIGHTS_VIEW)]
		public TileHighlightsView tileHighlightsView { get; set; }

		[Inject]
		public IGameObjectService<UnitModel> unitViewService { get; set; }

		[Inject]
		public IGameObjectService<BuildingModel> buildingGameObjectService { get; set; }

		[Inject]
		public IUnitIndicatorsService unitIndicatorsService { get; set; }

		[Inject]
		public ICurrentMatchService currentMatchService { get; set; }

		/// <summary>
		/// Views whose highlight scale HighlightGoodTargets turned on, for units and buildings
		/// alike, so that ClearGoodTargetHighlights can turn them off again.
		/// </summary>
		private List<UnitVisualStateView> highlightedUnitViews = new List<UnitVisualStateView>();

		/// <summary>
		/// Painted by ShowAoe without SetHighlight, so this entry is never in highlightEntries.
		/// </summary>
		private HighlightEntry aoeTiles;

		/// <summary>
		/// Last entry from ShowAttackReticles or ShowAttackRange; ClearAttackTiles uses it to turn
		/// attack tiles back into movement tiles.
		/// </summary>
		private HighlightEntry attackTiles;

		private HighlightEntry healTiles;

		/// <summary>
		/// Its tiles are hidden before a new range is drawn; ClearHighlights sets it to null.
		/// </summary>
		private HighlightEntry movementRange;

		/// <summary>
		/// Every entry drawn by SetHighlight, in drawing order; ResetAoeTiles and ClearAoe walk it
		/// to repaint or hide tiles under the AOE.
		/// </summary>
		private List<HighlightEntry> highlightEntries;

		private TileModelCollection teleportTiles;

		/// <summary>
		/// One highlight layer: its tiles, the tile it is aimed from (passed to the view as the
		/// second position) and its highlight type.
		/// </summary>
		private class HighlightEntry
		{
			public TileModelCollection tiles;

			public TileModel center;

			public TileHighlightType type;
		}

		/// <summary>
		/// Snapshot made by PushHighlights. It keeps the entry list by reference, which stays
		/// intact because ClearHighlights assigns a new list instead of emptying the old one.
		/// </summary>
		private class HighlightStack
		{
			public HighlightEntry aoeTiles;

			public HighlightEntry movementRange;

			public List<HighlightEntry> highlightEntries;
		}

		/// <summary>
		/// Saved highlight sets, last in first out; Stack&lt;T&gt;.Pop throws
		/// InvalidOperationException when it is empty, so each PopHighlights needs a matching
		/// earlier PushHighlights.
		/// </summary>
		private Stack<HighlightStack> highlightStack;

		/// <summary>
		/// Must run before any show or clear method, because the entry list and the stack stay null
		/// until here.
		/// </summary>
		public override void Setup(UnitActionSystemController bb)
		{
			base.Setup(bb);
			highlightEntries = new List<HighlightEntry>();
			highlightStack = new Stack<HighlightStack>();
		}

		/// <summary>
		/// Hides everything, then replaces the signal so listeners from the ended selection are not
		/// kept.
		/// </summary>
		public override void CleanUp()
		{
			base.CleanUp();
			ClearHighlights();
			onMovementRangeChanged = new Signal<TileModelCollection>();
		}

		/// <summary>
		/// Drops every saved snapshot without changing what is drawn.
		/// </summary>
		public void ClearStack()
		{
			highlightStack = new Stack<HighlightStack>();
		}

		/// <summary>
		/// These getters read the current unit's precomputed activeRange; they do no range
		/// computation.
		/// </summary>
		public TileModelCollection GetUnitMovementRange()
		{
			return blackboard.unitManager.currentUnit.activeRange.walkableTiles;
		}

		/// <summary>
		/// Keeps only unoccupied tiles of the movement range; for example, 6 range tiles with units
		/// on 2 of them give 4.
		/// </summary>
		public TileModelCollection GetWalkableTiles()
		{
			return (TileModelCollection)(from t in GetUnitMovementRange()
			where t.unit == null
			select t).ToList();
		}

		public TileModelCollection GetUnitAttackRange()
		{
			return blackboard.unitManager.currentUnit.activeRange.attackableTiles;
		}

		public TileModelCollection GetUnitAoeRange()
		{
			return blackboard.unitManager.currentUnit.activeRange.aoeTiles;
		}

		/// <summary>
		/// Old movement tiles are hidden before the new ones are drawn, so tiles that leave the
		/// range lose their highlight.
		/// </summary>
		public void SetMovementRange(TileModelCollection tiles, TileModel actionCenter, bool isTeleport = false, UnitModel unitToUse = null)
		{
			if (movementRange != null)
			{
				onMovementRangeChanged.Dispatch(tiles);
				ClearTileHighlights(movementRange.tiles);
			}
			TileHighlightType tileHighlightType = TileHighlightType.Move;
			// Teleport outranks the entrenched look: the type chosen here is only used when
			// isTeleport is false.
			if (unitToUse != null && IsUnitEntrenched(unitToUse))
			{
				tileHighlightType = TileHighlightType.MoveEntrenched;
			}
			movementRange = SetHighlight(new HighlightEntry
			{
				center = actionCenter,
				tiles = tiles,
				type = (isTeleport ? TileHighlightType.Teleport : tileHighlightType)
			});
		}

		/// <summary>
		/// True only when the unit's UnitComponentModel lists "entrenched" among its unit types,
		/// matched exactly; false when there is no component or the list is empty.
		/// </summary>
		private bool IsUnitEntrenched(UnitModel unit)
		{
			UnitComponentModel component = unit.GetComponent<UnitComponentModel>();
			if (component == null)
			{
				return false;
			}
			List<string> unitType = component.unitType;
			foreach (string item in unitType)
			{
				if (item == "entrenched")
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Load and unload entries are kept in no field, so only ClearHighlights or PushHighlights
		/// removes them.
		/// </summary>
		public void SetLoadHightlights(TileModelCollection tiles, TileModel actionCenter)
		{
			SetHighlight(new HighlightEntry
			{
				center = actionCenter,
				tiles = tiles,
				type = TileHighlightType.Load
			});
		}

		public void SetUnloadHightlights(TileModelCollection tiles, TileModel actionCenter)
		{
			SetHighlight(new HighlightEntry
			{
				center = actionCenter,
				tiles = tiles,
				type = TileHighlightType.Unload
			});
		}

		/// <summary>
		/// Attack entries let SetHighlight choose the charge, building, Senso or plain attack look
		/// for each tile; the earlier attackTiles entry stays in highlightEntries.
		/// </summary>
		public void ShowAttackReticles(TileModelCollection tiles, TileModel actionCenter)
		{
			attackTiles = new HighlightEntry
			{
				center = actionCenter,
				tiles = tiles,
				type = TileHighlightType.Attack
			};
			SetHighlight(attackTiles);
		}

		/// <summary>
		/// Enlarges the unit and building views on the given tiles. For an attacker with more than
		/// one salvo it also lights the shield indicator of targets that still have armor charges:
		/// nrOfSalvos 2 against armorCharges 1 lights it, armorCharges 0 does not. An empty tile
		/// set returns at once and keeps the previous list.
		/// </summary>
		public void HighlightGoodTargets(UnitModel attacker, TileModelCollection tiles)
		{
			if (tiles.Count == 0)
			{
				return;
			}
			// Forgets the previous views without resetting their scale, so
			// ClearGoodTargetHighlights has to run first to undo them.
			highlightedUnitViews.Clear();
			foreach (TileModel tile in tiles)
			{
				GameObject gameObject = unitViewService.GetGameObject(tile.unit);
				if (gameObject != null)
				{
					UnitView component = gameObject.GetComponent<UnitView>();
					if (component != null)
					{
						component.visualStateView.SetHighlightScale(true);
						if (attacker.attackComponent.nrOfSalvos > 1)
						{
							ArmorComponentModel component2 = tile.unit.GetComponent<ArmorComponentModel>();
							if (component2 != null && component2.armorCharges > 0)
							{
								unitIndicatorsService.SetShieldHighlightState(component.associatedUnit, true);
							}
						}
						highlightedUnitViews.Add(component.visualStateView);
					}
				}
				// Buildings are flagged on the tile's unit, but their view is looked up from the
				// tile's terrain as a BuildingModel.
				if (!tile.unit.isBuilding)
				{
					continue;
				}
				GameObject gameObject2 = buildingGameObjectService.GetGameObject(tile.terrain as BuildingModel);
				if (gameObject2 != null)
				{
					BuildingView component3 = gameObject2.GetComponent<BuildingView>();
					if (component3 != null)
					{
						component3.visualStateView.SetHighlightScale(true);
						highlightedUnitViews.Add(component3.visualStateView);
					}
				}
			}
		}

		/// <summary>
		/// Views without a unitModel only get their scale reset.
		/// </summary>
		public void ClearGoodTargetHighlights()
		{
			foreach (UnitVisualStateView highlightedUnitView in highlightedUnitViews)
			{
				highlightedUnitView.SetHighlightScale(false);
				if (highlightedUnitView.unitModel != null)
				{
					unitIndicatorsService.SetShieldHighlightState(highlightedUnitView.unitModel, false);
				}
			}
		}

		/// <summary>
		/// Gathers the tiles next to each of the owner's units whose heal is above 0. Healers with
		/// no current tile are skipped, a healer on the owner's first "hq" building adds nothing,
		/// tiles holding a building are left out, and each tile is added once. For example, a
		/// healer whose 6 neighbours include one building tile adds 5 tiles.
		/// </summary>
		public TileModelCollection GetHealTiles(UnitModel unit, TileModel unitTile)
		{
			TileModelCollection tileModelCollection = new TileModelCollection();
			TileModel tileModel = null;
			List<BuildingModel> buildingsWithId = unit.owner.GetBuildingsWithId("hq");
			if (buildingsWithId.Count > 0)
			{
				tileModel = buildingsWithId[0].currentTile;
			}
			foreach (UnitModel unit2 in unit.owner.units)
			{
				EffectComponentModel component = unit2.GetComponent<EffectComponentModel>();
				if (component != null && component.heal > 0)
				{
					TileModel tileModel2 = unit2.currentTile;
					if (tileModel2 == null)
					{
						continue;
					}
					// The unit asked about counts from the passed unitTile instead of its current
					// tile.
					if (unit2.uid == unit.uid)
					{
						tileModel2 = unitTile;
					}
					// With no hq building tileModel stays null and this check is skipped.
					if (tileModel != null && tileModel.uid == tileModel2.uid)
					{
						tileModel2 = null;
					}
					if (tileModel2 == null)
					{
						continue;
					}
					TileModelCollection adjacentTiles = currentMatchService.currentMatch.map.grid.GetAdjacentTiles(tileModel2.position);
					foreach (TileModel item in adjacentTiles)
					{
						if (item.unit != null && item.unit.isBuilding)
						{
							continue;
						}
						UnitGroupMovementCostVO value;
						// Tiles whose lookup has a negative cost under this key are left out;
						// tiles with no entry for the key are kept.
						if (item.fastMoveCostLookup.TryGetValue("air_air".GetHashCode(), out value) && value.movementCost < 0)
						{
							continue;
						}
						if (!tileModelCollection.ContainsTile(item))
						{
							tileModelCollection.AddTile(item);
						}
					}
				}
			}
			return tileModelCollection;
		}

		public void ShowHealTiles(TileModelCollection tiles, TileModel actionCenter)
		{
			healTiles = new HighlightEntry
			{
				center = actionCenter,
				tiles = tiles,
				type = TileHighlightType.Heal
			};
			SetHighlight(healTiles);
		}

		/// <summary>
		/// Hides on the top layer only and drops the entry from the list; healTiles itself stays
		/// set.
		/// </summary>
		public void ClearHealTiles()
		{
			if (healTiles != null)
			{
				ClearTileHighlights(healTiles.tiles, true);
				if (highlightEntries.Contains(healTiles))
				{
					highlightEntries.Remove(healTiles);
				}
			}
		}

		/// <summary>
		/// AttackRange tiles get attack looks in SetHighlight only when they hold an enemy and the
		/// controlling player owns the selected unit.
		/// </summary>
		public void ShowAttackRange(TileModelCollection tiles, TileModel actionCenter)
		{
			attackTiles = new HighlightEntry
			{
				center = actionCenter,
				tiles = tiles,
				type = TileHighlightType.AttackRange
			};
			SetHighlight(attackTiles);
		}

		public void HideAttackTeleport()
		{
			tileHighlightsView.ClearExtraHighlight(TileHighlightType.Teleport);
		}

		/// <summary>
		/// Runs as a coroutine so the old teleport marker is removed and 0.2 seconds pass before
		/// the new one appears.
		/// </summary>
		public void ShowAttackTeleport(TileModelCollection tiles, TileModel actionCenter)
		{
			StartCoroutine(ShowAttackTeleportCoroutine(tiles, actionCenter));
		}

		private IEnumerator ShowAttackTeleportCoroutine(TileModelCollection tiles, TileModel actionCenter)
		{
			if (GetSelectedUnit() == null)
			{
				yield break;
			}
			HideAttackTeleport();
			yield return new WaitForSeconds(0.2f);
			// The selection is checked again because it can change during the wait; only the first
			// tile gets the marker, so tiles must not be empty.
			if (GetSelectedUnit() != null)
			{
				teleportTiles = tiles;
				tileHighlightsView.SetExtraHighlight(TileHighlightType.Teleport, tiles[0].position);
			}
		}

		/// <summary>
		/// Repaints what lies outside the new area first, while aoeTiles still holds the old area,
		/// then paints the new tiles and stores them as the current AOE.
		/// </summary>
		public void ShowAoe(List<TileModel> newAoeTiles, TileModel actionCenter)
		{
			ResetAoeTiles(newAoeTiles);
			foreach (TileModel newAoeTile in newAoeTiles)
			{
				tileHighlightsView.SetHighlight(TileHighlightType.AttackAOE, newAoeTile.position, actionCenter.position);
			}
			aoeTiles = new HighlightEntry
			{
				center = actionCenter,
				tiles = (TileModelCollection)newAoeTiles,
				type = TileHighlightType.AttackAOE
			};
		}

		/// <summary>
		/// Hides the old AOE, then repaints recorded tiles outside the new area. Attack tiles still
		/// attackable become AttackRange while a new AOE is shown, or Attack when newAoeTiles is
		/// null; the rest are hidden. Other entries are repainted only where the old AOE covered
		/// them. For example, an attack entry {A, B} with a new AOE {B} and A attackable paints A
		/// as AttackRange and leaves B to the AOE.
		/// </summary>
		public void ResetAoeTiles(List<TileModel> newAoeTiles = null)
		{
			UnitModel selectedUnit = GetSelectedUnit();
			if (aoeTiles != null)
			{
				ClearTileHighlights(aoeTiles.tiles);
			}
			foreach (HighlightEntry highlightEntry in highlightEntries)
			{
				foreach (TileModel tile in highlightEntry.tiles)
				{
					if (newAoeTiles != null && newAoeTiles.Contains(tile))
					{
						continue;
					}
					if (highlightEntry.type == TileHighlightType.Attack)
					{
						if (selectedUnit.activeRange != null && selectedUnit.activeRange.attackableTiles.ContainsTile(tile))
						{
							if (newAoeTiles != null)
							{
								tileHighlightsView.SetHighlight(TileHighlightType.AttackRange, tile.position, highlightEntry.center.position);
							}
							else
							{
								tileHighlightsView.SetHighlight(TileHighlightType.Attack, tile.position, highlightEntry.center.position);
							}
						}
						else
						{
							tileHighlightsView.HideHighlight(tile.position);
						}
					}
					else if (aoeTiles != null && aoeTiles.tiles.Contains(tile))
					{
						tileHighlightsView.SetHighlight(highlightEntry.type, tile.position, highlightEntry.center.position);
					}
				}
			}
		}

		/// <summary>
		/// Hides everything at once, then assigns a new list so pushed snapshots keep their own
		/// lists; attackTiles and healTiles keep their entries.
		/// </summary>
		public void ClearHighlights()
		{
			tileHighlightsView.HideAllHighlights();
			highlightEntries = new List<HighlightEntry>();
			movementRange = null;
			ClearAoe();
		}

		/// <summary>
		/// Hides the attack tiles and redraws as Move those that are also walkable; for example, 5
		/// attack tiles of which 3 are empty range tiles leave 3 Move tiles.
		/// </summary>
		public void ClearAttackTiles()
		{
			if (attackTiles != null)
			{
				ClearTileHighlights(attackTiles.tiles);
				TileModelCollection tileModelCollection = (TileModelCollection)(from t in attackTiles.tiles
				where GetWalkableTiles().Contains(t)
				select t).ToList();
				SetHighlight(new HighlightEntry
				{
					center = attackTiles.center,
					tiles = tileModelCollection,
					type = TileHighlightType.Move
				});
				if (highlightEntries.Contains(attackTiles))
				{
					highlightEntries.Remove(attackTiles);
				}
			}
		}

		/// <summary>
		/// Hides the AOE tiles, then hides them again wherever a recorded entry covers them,
		/// dropping each matched tile from the working copy so later entries skip it.
		/// </summary>
		public void ClearAoe()
		{
			if (aoeTiles == null)
			{
				return;
			}
			ClearTileHighlights(aoeTiles.tiles);
			// Working copy, so removing tiles below leaves aoeTiles.tiles unchanged.
			TileModelCollection tileModelCollection = new TileModelCollection(aoeTiles.tiles);
			foreach (HighlightEntry highlightEntry in highlightEntries)
			{
				List<TileModel> list = new List<TileModel>();
				foreach (TileModel tile in tileModelCollection)
				{
					if (highlightEntry.tiles.ContainsTile(tile))
					{
						tileHighlightsView.HideHighlight(tile.position);
						list.Add(tile);
					}
				}
				foreach (TileModel item in list)
				{
					tileModelCollection.RemoveTile(item);
				}
			}
			aoeTiles = null;
		}

		/// <summary>
		/// Only ClearHealTiles passes topLayer as true.
		/// </summary>
		private void ClearTileHighlights(TileModelCollection tiles, bool topLayer = false)
		{
			foreach (TileModel tile in tiles)
			{
				tileHighlightsView.HideHighlight(tile.position, topLayer);
			}
		}

		/// <summary>
		/// Not recorded in any entry, so ResetAoeTiles and ClearAoe never repaint it, while
		/// ClearHighlights hides it along with everything else.
		/// </summary>
		public void ShowConfirmHighlight(TileModel tile)
		{
			tileHighlightsView.SetHighlight(TileHighlightType.Confirm, tile.position, tile.position);
		}

		/// <summary>
		/// Saves the AOE, movement and entry list, but not attackTiles or healTiles, then clears
		/// the view.
		/// </summary>
		public void PushHighlights()
		{
			highlightStack.Push(new HighlightStack
			{
				aoeTiles = aoeTiles,
				movementRange = movementRange,
				highlightEntries = highlightEntries
			});
			ClearHighlights();
		}

		/// <summary>
		/// Clears first so only the restored set shows. The AOE is repainted before the entries, so
		/// its ResetAoeTiles step finds nothing to repaint. Entries are redrawn in their saved
		/// order and added again to highlightEntries; movementRange is set last because
		/// ClearHighlights nulled it.
		/// </summary>
		public void PopHighlights()
		{
			ClearHighlights();
			HighlightStack highlightStack = this.highlightStack.Pop();
			if (highlightStack.aoeTiles != null)
			{
				ShowAoe((List<TileModel>)highlightStack.aoeTiles.tiles, highlightStack.aoeTiles.center);
			}
			foreach (HighlightEntry highlightEntry in highlightStack.highlightEntries)
			{
				SetHighlight(highlightEntry);
			}
			movementRange = highlightStack.movementRange;
		}

		/// <summary>
		/// Chooses a look for each tile. AttackRange tiles holding an enemy become AttackBuilding,
		/// AttackSenso or Attack. For charger units, Attack and Move tiles farther than movesLeft
		/// become AttackCharge or MoveCharge: with movesLeft 3, grid distance 4 charges and
		/// distance 3 does not. Attack entries read tile.unit without a null check, so their tiles
		/// must hold a unit. Heal passes extra view arguments, and any other case draws the entry's
		/// own type.
		/// </summary>
		private HighlightEntry SetHighlight(HighlightEntry entry)
		{
			UnitModel selectedUnit = GetSelectedUnit();
			foreach (TileModel tile in entry.tiles)
			{
				if (selectedUnit != null && blackboard.selectionProvider.controllingPlayer == selectedUnit.owner && entry.type == TileHighlightType.AttackRange && tile.unit != null && tile.unit.IsEnemy(selectedUnit))
				{
					if (tile.unit.isBuilding)
					{
						tileHighlightsView.SetHighlight(TileHighlightType.AttackBuilding, tile.position, entry.center.position);
						continue;
					}
					if (tile.unit.isSenso)
					{
						tileHighlightsView.SetHighlight(TileHighlightType.AttackSenso, tile.position, entry.center.position);
						continue;
					}
					tileHighlightsView.SetHighlight(TileHighlightType.Attack, tile.position, entry.center.position);
					continue;
				}
				if (entry.type == TileHighlightType.Attack)
				{
					if (selectedUnit.charger && Point2.GridDistance(selectedUnit.currentTile.position, tile.position) > selectedUnit.movesLeft)
					{
						tileHighlightsView.SetHighlight(TileHighlightType.AttackCharge, tile.position, entry.center.position);
						continue;
					}
					if (tile.unit.isBuilding)
					{
						tileHighlightsView.SetHighlight(TileHighlightType.AttackBuilding, tile.position, entry.center.position);
						continue;
					}
					if (tile.unit.isSenso)
					{
						tileHighlightsView.SetHighlight(TileHighlightType.AttackSenso, tile.position, entry.center.position);
						continue;
					}
					tileHighlightsView.SetHighlight(TileHighlightType.Attack, tile.position, entry.center.position);
					continue;
				}
				if (entry.type == TileHighlightType.Heal)
				{
					tileHighlightsView.SetHighlight(entry.type, tile.position, entry.center.position, 0f, false, true);
				}
				else if (selectedUnit.charger && entry.type == TileHighlightType.Move && Point2.GridDistance(selectedUnit.currentTile.position, tile.position) > selectedUnit.movesLeft)
				{
					tileHighlightsView.SetHighlight(TileHighlightType.MoveCharge, tile.position, entry.center.position);
				}
				else
				{
					tileHighlightsView.SetHighlight(entry.type, tile.position, entry.center.position);
				}
			}
			highlightEntries.Add(entry);
			return entry;
		}

		/// <summary>
		/// Falls back from the current unit to the selected unit, then to the selected building's
		/// associatedUnitBuilding; when all are null it logs an error and returns null.
		/// </summary>
		private UnitModel GetSelectedUnit()
		{
			UnitModel unitModel = blackboard.unitManager.currentUnit;
			if (unitModel == null)
			{
				unitModel = blackboard.selectionProvider.selectedUnit;
			}
			if (unitModel == null && blackboard.selectionProvider.selectedBuilding != null)
			{
				unitModel = blackboard.selectionProvider.selectedBuilding.associatedUnitBuilding;
			}
			if (unitModel == null)
			{
				Logger.Error("Could not figure out what unit is selected!");
			}
			return unitModel;
		}

		/// <summary>
		/// Casts the selected mediator to UnitMediator and draws the current unit's activeRange;
		/// changeColor is true while the unit has not moved or when any attack component can move
		/// and attack.
		/// </summary>
		public void ShowUnitRangeView()
		{
			if (blackboard.selectionProvider.selectedUnit != null)
			{
				UnitMediator unitMediator = (UnitMediator)blackboard.selectionProvider.selectedGamePieceMediator;
				UnitRangeView component = unitMediator.GetComponent<UnitRangeView>();
				UnitModel unitModel = blackboard.unitManager.currentUnit;
				bool changeColor = !blackboard.unitPathAndLocationManager.HasUnitMoved() || unitModel.CanAnyAttackComponentMoveAndAttack();
				component.ShowRange(unitModel.activeRange, null, changeColor);
			}
		}
	}
}
