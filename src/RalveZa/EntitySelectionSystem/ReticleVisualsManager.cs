/*
 * Keeps three lists of units that currently carry an indicator, so each hide call can remove
 * exactly what was shown and then empty its list. ShowDamagePreview fills one list from an attack
 * result, the SetDamagePreviewOnUnit overloads fill a separate splash list, and
 * SetAttackPreviewIcons fills the third. The arrow indicator is looked up once under the match
 * context view and reused. CleanUp hides everything, splash previews included, so a selection ends
 * with no indicators left.
 */
namespace RalveZa.EntitySelectionSystem
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// The attack visuals of a selection: the damage previews over the units an attack hits, the
    /// preview icons over the enemies in range, and the arrow from the attacker to its target.
    /// </summary>
    public class ReticleVisualsManager : MoveOrActionManager
    {
        [Inject]
        public IUnitIndicatorsService unitIndicatorsService { get; set; }

        [Inject]
        public IMatchGridService gridService { get; set; }

        [Inject(GameSceneInjection.MATCH_CONTEXT_VIEW)]
        public GameObject matchContextView { get; set; }

        /// <summary>
        /// Units previewed by ShowDamagePreview, emptied by ClearDamagePreview.
        /// </summary>
        private readonly List<UnitModel> damagePreviewUnits = new List<UnitModel>();
        /// <summary>
        /// Splash previews are kept apart so ClearDamagePreview without its flag leaves them
        /// showing.
        /// </summary>
        private readonly List<UnitModel> additionalTargets = new List<UnitModel>();
        private readonly List<UnitModel> attackPreviewIconUnits = new List<UnitModel>();
        /// <summary>
        /// Found on the first ShowAttackArrow; while none exists the arrow calls do nothing.
        /// </summary>
        private UnitAttackArrowIndicator attackArrow;

        public override void CleanUp()
        {
            base.CleanUp();
            ClearDamagePreview(true);
            HideAttackArrow();
            HideAttackPreviewIcons();
        }

        /// <summary>
        /// Previews the damage an attack's result gives each unit it hits.
        /// </summary>
        public void ShowDamagePreview(AttackComponentModel attackComponent, TileModel targetTile, AttackUnitCommandResult damageResult)
        {
            // The previous result's previews go first, so units this attack misses lose theirs,
            // while splash previews stay.
            ClearDamagePreview();
            foreach (AttackUnitCommandPerAttackResult perAttackResult in damageResult.attackUnitCommandPerAttackResult)
            {
                foreach (AffectedTarget target in perAttackResult.affectedTargets)
                {
                    // Damage is health lost, so a target going from 10 to 4 health previews 6.
                    int damage = target.targetUnitInitialHealth - target.targetUnitFinalHealth;
                    unitIndicatorsService.SetDamagePreviewOnUnit(target.targetUnit, damage, 0);
                    damagePreviewUnits.Add(target.targetUnit);
                }
            }
        }

        /// <summary>
        /// With clearAdditionalTargets, the splash previews go too.
        /// </summary>
        public void ClearDamagePreview(bool clearAdditionalTargets = false)
        {
            HideDamagePreviews(damagePreviewUnits);
            if (clearAdditionalTargets)
            {
                ClearAdditionalTargets();
            }
        }

        /// <summary>
        /// Splash previews: the same damage on each unit.
        /// </summary>
        public void SetDamagePreviewOnUnit(List<UnitModel> units, int damage)
        {
            foreach (UnitModel unit in units)
            {
                unitIndicatorsService.SetDamagePreviewOnUnit(unit, damage, 0);
                additionalTargets.Add(unit);
            }
        }

        public void SetDamagePreviewOnUnit(List<UnitModel> units, AttackComponentModel attackComponent)
        {
            // Uses the component's damage stat rather than a computed attack result.
            SetDamagePreviewOnUnit(units, attackComponent.damage);
        }

        public void ClearAdditionalTargets()
        {
            HideDamagePreviews(additionalTargets);
        }

        /// <summary>
        /// Marks the enemies the unit can attack from its tile, or from fromTile, with a kill shot
        /// where its damage reaches their health.
        /// </summary>
        public void SetAttackPreviewIcons(UnitModel unit, TileModel fromTile)
        {
            HideAttackPreviewIcons();
            AttackComponentModel attackComponent = unit.attackComponent;
            // Only the controlling player's own attacking unit with a computed range gets icons;
            // otherwise the cleared icons stay hidden.
            if (attackComponent == null || unit.owner != blackboard.selectionProvider.controllingPlayer || unit.activeRange == null)
            {
                return;
            }
            // A fromTile lets the icons preview attacks from a tile the unit has not moved to yet.
            TileModel origin = fromTile ?? unit.currentTile;
            foreach (TileModel tile in unit.activeRange.attackableTiles)
            {
                UnitModel target = tile.unit;
                // Attackable tiles can still fail here: empty, friendly, or beyond attack distance
                // from origin.
                if (target == null || !target.IsEnemy(unit) || !attackComponent.IsTileInAttackDistance(origin, tile))
                {
                    continue;
                }
                // The kill-shot flag holds when damage reaches health: damage 5 against 5 hp is
                // true, against 6 hp false.
                unitIndicatorsService.ShowAttackPreviewIcons(target, attackComponent.damage >= target.hp, false);
                attackPreviewIconUnits.Add(target);
            }
        }

        public void ShowAttackArrow(TileModel fromTile, TileModel toTile)
        {
            if (attackArrow == null)
            {
                // Passing true also searches inactive children, so an arrow hidden earlier is
                // still found.
                attackArrow = matchContextView.GetComponentInChildren<UnitAttackArrowIndicator>(true);
            }
            // With either tile missing the arrow stays where it was.
            if (attackArrow != null && fromTile != null && toTile != null)
            {
                attackArrow.SetAttackArrowPosition(gridService.TileToWorld(fromTile.position), gridService.TileToWorld(toTile.position));
            }
        }

        public void HideAttackArrow()
        {
            if (attackArrow != null)
            {
                attackArrow.HideAttackArrow();
            }
        }

        private void HideAttackPreviewIcons()
        {
            foreach (UnitModel unit in attackPreviewIconUnits)
            {
                unitIndicatorsService.HideAttackPreviewIcons(unit);
            }
            attackPreviewIconUnits.Clear();
        }

        private void HideDamagePreviews(List<UnitModel> units)
        {
            foreach (UnitModel unit in units)
            {
                unitIndicatorsService.HideDamagePreviewOnUnit(unit);
            }
            // The passed list is emptied, so a later hide does not touch these units again.
            units.Clear();
        }
    }
}
