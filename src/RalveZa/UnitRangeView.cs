/*
 * Shows a unit's range on the shared tile highlight view. Enemy tiles that can be damaged get
 * attack highlights, walkable tiles get move or load highlights, and tiles on the current drag
 * path are skipped. Init must set the unit first; ShowRange plays a sound, clears the earlier
 * highlights and draws new ones, while HideRange clears them and forgets the range.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa {
	public class UnitRangeView : View {

		[Inject]
		public IAudioService audioService { get; set; }

		[Inject(NamedInjection.TILE_HIGHLIGHTS_VIEW)]
		public TileHighlightsView tileHighlightsView { get; set; }

		[Inject]
		public ICombatCalculations combatCalculations { get; set; }

		private UnitModel associatedUnit;

		private UnitRange currentlyVisibleRange;

		private static AudioInfoVO audioInfo;

		public void Init(UnitModel unit){
			this.associatedUnit = unit;
		}

		public void HideRange(){
			ResetRange();
			currentlyVisibleRange = null;
		}

		public void ShowRange(UnitRange range, TileModelCollection dragMovementPath, bool showAttackableTiles, bool showWalkableTiles = true){
			currentlyVisibleRange = range;

			// The audio info is looked up once and kept in a static field shared by every
			// instance.
			if (audioInfo == null) {
				audioInfo = audioService.GetAudioInfo(-1008227172);
			}
			audioService.PlayFX(audioInfo, 1f);

			// The range was assigned just above, so this call always clears the earlier highlights
			// before new ones are drawn.
			ResetRange();
			Point2 casterPos = associatedUnit.currentTile.position;
			foreach (RangeTileModel rangeTile in currentlyVisibleRange.combinedTiles) {
				if(dragMovementPath != null && dragMovementPath.ContainsTile(rangeTile.tile)){ continue; }

				// An attack highlight needs an enemy that takes more than zero damage, the flag
				// set, and either a unit that can end its move on its current tile or any attack
				// component that can move and attack.
				if (rangeTile.isAttackable && rangeTile.tile.unit != null && associatedUnit.IsEnemy(rangeTile.tile.unit)) {
					TotalAttackDamageResult result = combatCalculations.CalculateAttackResult(associatedUnit, rangeTile.tile.unit, associatedUnit.attackComponent, false);
					bool isDamagable = result.totalDamage > 0;
					bool isEndingOnCurrentTile = associatedUnit.CanEndMovementOnTile(associatedUnit.currentTile);
					bool isMovingAndAttacking = associatedUnit.CanAnyAttackComponentMoveAndAttack();
					if (isDamagable && showAttackableTiles &&  (isEndingOnCurrentTile || isMovingAndAttacking)) {
						tileHighlightsView.SetHighlight(TileHighlightType.Attack, rangeTile.tile.position, casterPos, 0f, false, false);
					}
				} else if (rangeTile.isWalkable && showWalkableTiles) {
					TileHighlightType type = TileHighlightType.Move;
					// A walkable tile that holds a unit is shown as Load if the unit can be loaded
					// into it, and otherwise as None.
					if (rangeTile.tile.unit != null) {
						if (UnitModelExtensions.CanLoadUnit(rangeTile.tile.unit, associatedUnit)) {
							type = TileHighlightType.Load;
						} else {
							type = TileHighlightType.None;
						}
					}
					tileHighlightsView.SetHighlight(type, rangeTile.tile.position, casterPos, 0f, false, false);
				}
			}
		}

		/// <summary>
		/// Unlike ResetRange, this clears all highlights even when no range is shown.
		/// </summary>
		public void HideAro(){
			tileHighlightsView.HideAllHighlights();
		}

		public void ResetRange(){
			if(currentlyVisibleRange != null){
				tileHighlightsView.HideAllHighlights();
			}
		}
	}
}
