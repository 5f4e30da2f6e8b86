/*
 * Fills a fixed pool of HUD stat cells with one unit's stats and traits, or compares them with an
 * upgraded unit's values. SetUnit and SetUnitUpgrade both go through SetUnit_Internal. It hides
 * every cell, resets the shared currentCellIndex, then runs the per-stat setters in a fixed order.
 * Each setter whose condition holds claims the next free cell through AddCell, which sets the
 * icon, name label, tooltip and a placeholder value, then advances the index. The setter then
 * writes the real value. FinishStatSection runs last: it asks the grid to reposition, then hides
 * the unused cells and shrinks the panel when many cells are filled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa{

	/// <summary>
	/// Each call to SetUnit or SetUnitUpgrade rebuilds the whole section from scratch, so no cell
	/// state carries over between units.
	/// </summary>
	public class HudUnitInfoStatsSectionView : View
	{
        /// <summary>
        /// Cell kinds. For kinds that getIconName and getLocalizationKey do not special-case, the
        /// member name itself becomes the sprite and key: knockback gives "icn_stat_knockback" and
        /// "KNOCKBACK". Renaming a member therefore changes which sprite and text are looked up.
        /// </summary>
        protected enum EStatCellType
        {
            health = 0,
            move,
            attack,
            crit,
            range,
            combo,
            armor,
            evade,
            healing,
            lifesteal,
            damageboostaura,
            scavenger,
            aoestrike,
            consume,
            deathexplosion,
            echo,
            globaldeploy,
            hollowpoint,
            knockback,
            pull,
            quickstrike,
            strafe,
            swap,
            targetdeploy,
            neurospecialexplosion,
			zombiekill,
			frenzy,
            COUNT
        }
        [Inject] public ILootDataProvider lootDataProvider { get; set; }
        /// <summary>
        /// Both game object services are used only by the armor and evade setters to read the
        /// charge count from the unit's or building's view. When a service is null, the model's
        /// count is shown instead.
        /// </summary>
        public IGameObjectService<UnitModel> unitGameObjectService;
        public IGameObjectService<BuildingModel> buildingGameObjectService;
        /// <summary>
        /// Read only by SetHealingStat. When true, the heal value is shown alone even if an upgrade
        /// unit is given; the damage branch still shows a diff.
        /// </summary>
        public bool isMatchHUDStats = false;

        /// <summary>
        /// Fixes the initial size of statCells and the scaling threshold in SetStatsSectionSize.
        /// AddCell and the loops use statCells.Length, so the array's actual length is what limits
        /// how many cells can be filled.
        /// </summary>
        protected const int STATCELLCOUNT = 8;
        /// <summary>
        /// Uniform scale applied to statScaleNode when more than STATCELLCOUNT - 2 cells are in
        /// use.
        /// </summary>
        public float scaleWithManyStats = .9f;
        /// <summary>
        /// Optional. When set, its repositionNow flag is raised after filling, so the visible cells
        /// are laid out again.
        /// </summary>
        public UIGrid statGrid;
        public Transform statScaleNode;
        /// <summary>
        /// Cells are claimed front to back, so display order equals the order in which the setters
        /// add cells. Empty slots are tolerated by the show/hide loops, but AddCell stops at the
        /// first empty slot it reaches.
        /// </summary>
        public HudUnitInfoStatCellView[] statCells = new HudUnitInfoStatCellView[STATCELLCOUNT];

        /// <summary>
        /// Index of the next free cell. After a full pass it equals the number of cells in use,
        /// which SetStatsSectionSize relies on.
        /// </summary>
        protected int currentCellIndex;

        /// <summary>
        /// Populate UI for a unit.
        /// </summary>
        /// <param name="unitModel"></param>
        /// <param name="currentMapState">set to true is unit is simulation, rather than at a rest position</param>
        /// <param name="overrideTile">the tile to use for current state checking unit model isn't on map yet</param>
        public void SetUnit(UnitModel unitModel, bool currentMapState = false, TileModel overrideTile = null)
        {
            // A null next unit makes every setter take its single-value branch instead of a diff.
            SetUnit_Internal(unitModel, null, currentMapState, overrideTile);
        }

        public void SetUnitUpgrade(UnitModel currentUnit, UnitModel nextUnit)
        {
            // Uses the rest-position path: health is shown and no map boosts are summed. Each
            // setter that builds a diff reads nextUnit's matching component or field, so nextUnit
            // needs the same components as currentUnit.
            SetUnit_Internal(currentUnit, nextUnit);
        }

        /// <summary>
        /// Populate UI for a unit.
        /// </summary>
        /// <param name="currentUnit"></param>
        /// <param name="nextUnit"></param>
        /// <param name="currentMapState">set to true is unit is simulation, rather than at a rest position</param>
        /// <param name="overrideTile">the tile to use for current state checking unit model isn't on map yet</param>
        protected void SetUnit_Internal(UnitModel currentUnit, UnitModel nextUnit, bool currentMapState = false, TileModel overrideTile = null)
        {
            // Hides every cell first, because the previous unit may have filled more cells than
            // this one will.
            for (int i = 0; i < statCells.Length; ++i)
            {
                if (statCells[i])
                {
                    statCells[i].gameObject.SetActive(false);
                }
            }

            // Must be reset before the first AddCell, or new cells would start after the previous
            // unit's last one.
            currentCellIndex = 0;

            // In map state health is not shown and attack comes first; only this path sums damage
            // boosts inside SetAttackStat.
            if (currentMapState)
            {
                SetAttackStat(currentUnit, nextUnit, currentMapState, overrideTile);
                SetRangeStat(currentUnit);
                SetMovementStat(currentUnit);
            }
            else
            {
                // At rest the leading cells are health, movement, attack, range. This order
                // decides their screen positions.
                SetHealthStat(currentUnit, nextUnit, currentMapState);
                SetMovementStat(currentUnit);
                SetAttackStat(currentUnit, nextUnit, currentMapState, overrideTile);
                SetRangeStat(currentUnit);
            }

            // The remaining setters run in both modes, each adding at most one cell. When the pool
            // fills, the setters furthest down this list are the first whose cells are dropped.
            SetComboStat(currentUnit);
            SetArmorStat(currentUnit);
            SetEvadeStat(currentUnit);
            SetHealingStat(currentUnit, nextUnit);
            SetCritStat(currentUnit, nextUnit);
            SetLifestealStat(currentUnit, nextUnit);
            SetDamageBoostAuraStat(currentUnit, nextUnit);
            SetScavengerStat(currentUnit);
            SetAOEDeployStat(currentUnit, nextUnit);
            SetNeuromancerExplosionStat(currentUnit, nextUnit);
            SetConsumeStat(currentUnit, nextUnit);
            SetEchoStat(currentUnit);
            SetGlobalDeployStat(currentUnit);
            SetHollowpointStat(currentUnit);
            SetKnockbackStat(currentUnit);
            SetPullStat(currentUnit);
            SetQuickstrikeStat(currentUnit);
            SetStrafeStat(currentUnit);
            SetSwapStat(currentUnit);
            SetTargetDeployStat(currentUnit);
			SetFrenzyStat(currentUnit);
			SetZombiekillStat(currentUnit);
			// Has to run after all setters, since it reads currentCellIndex to know how many cells
			// were used.
			FinishStatSection(currentUnit);
        }

        /// <summary>
        /// Raises the grid's reposition flag rather than laying out immediately, then hides and
        /// scales through SetStatsSectionSize. Public, so callers that add cells in other ways can
        /// close the section the same way.
        /// </summary>
        public void FinishStatSection(UnitModel unitModel)
        {
            if (statGrid != null)
            {
                statGrid.repositionNow = true;
            }
            SetStatsSectionSize();
        }

        /// <summary>
        /// Picks the sprite name for a cell. Movement and attack change sprite based on the attack
        /// component; any other kind not listed falls back to "icn_stat_" plus the enum name, so
        /// crit gives "icn_stat_crit".
        /// </summary>
        protected string getIconName(EStatCellType type, UnitModel unit)
        {
            switch (type)
            {
                case EStatCellType.move:
                    // A unit whose attack component disallows moving and acting in the same turn
                    // gets the entrenched sprite instead of the speed sprite.
                    if (unit.attackComponent != null && !unit.attackComponent.canMoveAndAct)
                    {
                        return "icn_stat_entrenched_attack";
                    }
                    return "icn_stat_speed";
                case EStatCellType.attack:
                    // More than one entry in the attack's aoe list switches to the area-attack
                    // sprite; with exactly one entry the normal sprite is kept.
                    if (unit.attackComponent != null && unit.attackComponent.aoe.Count > 1)
                    {
                        return "icon_attack_aoe";
                    }
                    return "icn_stat_attack";
                case EStatCellType.combo:
                    return "icn_charge";
                case EStatCellType.armor:
                    return "icn_stat_defense";
                case EStatCellType.healing:
                    // A healing-type effect component that deals damage uses the area-attack
                    // sprite, matching the "TOMB_BOMB" key chosen in getLocalizationKey.
                    EffectComponentModel effectCompoennt = unit.GetComponent<EffectComponentModel>();
                    if(effectCompoennt != null && effectCompoennt.damage > 0)
                    {
                        return "icon_attack_aoe";
                    }
                    return "icn_stat_heal";
                case EStatCellType.damageboostaura:
                    return "icn_stat_buff2";
                case EStatCellType.neurospecialexplosion:
                    return "icon_attack_aoe";
                default:
                    return "icn_stat_" + type;
            }

        }

        /// <summary>
        /// Returns the key used for both the name label and the tooltip. It uses the same checks as
        /// getIconName, so a cell's icon and text always switch together.
        /// </summary>
        protected string getLocalizationKey(EStatCellType type, UnitModel unit)
        {
            switch (type)
            {
                case EStatCellType.move:
                    if (unit.attackComponent != null && !unit.attackComponent.canMoveAndAct)
                    {
                        return "ENTRENCHED_MOVEMENT";
                    }
                    return "SPEED";
                case EStatCellType.attack:
                    if (unit.attackComponent != null && unit.attackComponent.aoe.Count > 1)
                    {
                        return "AOE_ATTACK";
                    }
                    return "ATTACK";
                case EStatCellType.armor:
                    // Armor and evade cells both take their key from the armor component's name in
                    // upper case. The plain "ARMOR" or "EVADE" key is used only when the unit has
                    // no such component.
                    ArmorComponentModel armorComponent = unit.GetComponent<ArmorComponentModel>();
                    if (armorComponent != null)
                    {
                        return armorComponent.name.ToUpper();
                    }
                    return "ARMOR";
                case EStatCellType.combo:
                    return "CHARGE";
                case EStatCellType.evade:
                    ArmorComponentModel evadeComponent = unit.GetComponent<ArmorComponentModel>();
                    if (evadeComponent != null)
                    {
                        return evadeComponent.name.ToUpper();
                    }
                    return "EVADE";
                case EStatCellType.healing:
                    EffectComponentModel aoeComponent = unit.GetComponent<EffectComponentModel>();
                    if (aoeComponent != null && aoeComponent.damage > 0)
                    {
                        return "TOMB_BOMB";
                    }
                    return "HEALING";
                case EStatCellType.lifesteal:
                    return "LIFESTEAL_ATTACK";
                case EStatCellType.scavenger:
                    return "LOOT_BONUS";
                default:
                    // Fallback: the enum name in upper case, so hollowpoint gives "HOLLOWPOINT".
                    return type.ToString().ToUpper();
            }
        }

        /// <summary>
        /// Shows hpMax. With an upgrade unit it shows current and next hpMax side by side in the
        /// positive colour. Nothing is added in map state or for a null unit.
        /// </summary>
        protected void SetHealthStat(UnitModel curUnitModel, UnitModel nextUnitModel = null, bool currentMapState = false)
        {
            if (!currentMapState)
            {
                if (curUnitModel != null)
                {
                    HudUnitInfoStatCellView healthCell = AddCell(EStatCellType.health, curUnitModel);
                    if (healthCell)
                    {
                        if (nextUnitModel != null)
                        {
                            healthCell.SetValuesDiff(curUnitModel.hpMax.ToString(), nextUnitModel.hpMax.ToString(), ColorID.Positive);
                        }
                        else
                        {
                            healthCell.SetValuesSimple(curUnitModel.hpMax.ToString(), false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tomb bomb units and units without an attack component get no attack cell; SetRangeStat
        /// and SetMovementStat skip tomb bombs as well.
        /// </summary>
        protected void SetAttackStat(UnitModel unitModel, UnitModel unitModel2 = null, bool currentMapState = false, TileModel overrideTile = null)
        {
            if (unitModel.attackComponent == null || unitModel.unitClass == "ZOMBIE_TOMBBOMB")
            {
                return;
            }

            HudUnitInfoStatCellView attackCell = AddCell(EStatCellType.attack, unitModel);
            if (!attackCell)
            {
                return;
            }

            // Stays 0 at rest, so the rest path and upgrade comparisons always show the base
            // attack.
            int attackBoost = 0;
            if (currentMapState)
            {
                // Adds up the modifiers of every effect component on the unit that implements
                // IDamageModifierEffect.
                List<IEffectComponentModel> effectComponents = unitModel.GetEffectComponents();
                foreach (IEffectComponentModel effectComponentModel in effectComponents)
                {
                    if(effectComponentModel is IDamageModifierEffect)
                    { 
                        attackBoost += (effectComponentModel as IDamageModifierEffect).GetDamageModifier();
                    }
                }

                // Auras are only checked when the unit has a current tile and an owner.
                // overrideTile then replaces that tile as the position to look up, for example
                // when the unit is being placed and not yet on the map.
                if (unitModel.currentTile != null && unitModel.owner != null)
                {
                    TileModel tileModel = overrideTile != null ? overrideTile : unitModel.currentTile;
                    HashSet<IAuraGenerator> auraGenerators = AuraService.Instance.GetAuraGeneratorsActiveAtPosForOwner(tileModel, unitModel.owner);
                    foreach (IAuraGenerator auraGenerator in auraGenerators)
                    {
                        if (auraGenerator is IDamageModifierEffect)
                        {
                            attackBoost += (auraGenerator as IDamageModifierEffect).GetDamageModifier();
                        }
                    }
                }

                // When the unit carries its own damage aura component, this assignment replaces
                // everything summed above with that component's modifier. Only the charge bonus
                // below is then added on top.
                DamageModifierAuraComponentModel damageModifer = unitModel.GetComponent<DamageModifierAuraComponentModel>();
                if (damageModifer != null)
                {
                    attackBoost = damageModifer.damageModifier;
                }

                // Charging adds the base attack again. For example, base 3 while charging with no
                // other modifier gives a boost of 3 and a shown value of 6.
                if (unitModel.charging)
                {
                    attackBoost += unitModel.baseAttack;
                }
            }

            int attackVal = unitModel.baseAttack;
            int numShots = unitModel.nrOfSalvos;
            // The cell is greyed out when the effective attack is zero. For example, base 2 with a
            // boost of -2, or a base-0 unit at rest.
            if (attackVal + attackBoost == 0)
            {
                attackCell.SetValuesDisabled();
            }
            else
            {
                if (unitModel2 != null)
                {
                    int attackVal2 = unitModel2.baseAttack;
                    // useSimpleInfoForDiff controls whether the salvo count appears in a
                    // comparison. With 3 salvos of 4 and a next attack of 5, the left side reads
                    // "3 x 4". The next unit's value never gets a salvo prefix.
                    if (!attackCell.useSimpleInfoForDiff)
                    {
                        attackCell.SetValuesDiff(attackVal.ToString(), attackVal2.ToString(), ColorID.Positive);
                    }
                    else
                    {
                        if (numShots > 1)
                        {
                            attackCell.SetValuesDiff(numShots.ToString() + " x " + attackVal, attackVal2.ToString(), ColorID.Positive);
                        }
                        else
                        {
                            attackCell.SetValuesDiff(attackVal.ToString(), attackVal2.ToString(), ColorID.Positive);
                        }
                    }
                }
                else
                {
                    if (numShots > 1)
                    {
                        // With several salvos and a boost, the left side is a single space and the
                        // right side shows the boosted value per salvo. For example, 2 salvos,
                        // base 4, boost +2 gives "2 x 6" in the positive colour; a negative boost
                        // uses the negative colour.
                        if (attackBoost != 0)
                        {
                            int modedAttackVal = attackVal + attackBoost;
                            ColorID dcolor = ColorID.Negative;
                            if (attackBoost > 0)
                            {
                                dcolor = ColorID.Positive;
                            }
                            attackCell.SetValuesDiff(" ", numShots + " x " + modedAttackVal, dcolor);
                        }
                        else
                        {
                            attackCell.SetValuesSimple(numShots + " x " + attackVal, false);
                        }
                    }
                    else if (attackBoost != 0)
                    {

                        // Single-shot case. For example, base 4 with a boost of -1 shows "3" in
                        // the negative colour with an empty left side.
                        int modedAttackVal = attackVal + attackBoost;
                        ColorID dcolor = ColorID.Negative;
                        if (attackBoost > 0)
                        {
                            dcolor = ColorID.Positive;
                        }
                        attackCell.SetValuesDiff(string.Empty, modedAttackVal.ToString(), dcolor);
                    }
                    else
                    {
                        attackCell.SetValuesSimple(attackVal.ToString(), false);
                    }
                }
            }
        }

        /// <summary>
        /// Shows one value when the range list has one entry. Otherwise it shows the first and last
        /// entries, so [1, 2, 3] reads "1-3"; this relies on the list being ordered.
        /// </summary>
        protected void SetRangeStat(UnitModel unitModel)
        {
            if (unitModel.unitClass == "ZOMBIE_TOMBBOMB")
            {
                return;
            }

            if (unitModel != null && unitModel.attackComponent != null && unitModel.attackComponent.range.Count > 0)
            {
                List<int> range = unitModel.attackComponent.range;
                HudUnitInfoStatCellView rangeCell = AddCell(EStatCellType.range, unitModel);
                if (rangeCell)
                {
                    if (range.Count == 1)
                    {
                        rangeCell.SetValuesSimple(range[0].ToString(), false);
                    }
                    else
                    {
                        rangeCell.SetValuesSimple(range[0] + "-" + range[range.Count - 1], false);
                    }
                }
            }
        }

        /// <summary>
        /// Units with zero move points get no movement cell at all, rather than a "0".
        /// </summary>
        protected void SetMovementStat(UnitModel unitModel)
        {
            if (unitModel.unitClass == "ZOMBIE_TOMBBOMB")
            {
                return;
            }

            if (unitModel != null && unitModel.movePoints > 0)
            {
                HudUnitInfoStatCellView speedCell = AddCell(EStatCellType.move, unitModel);
                if (speedCell)
                {
                    speedCell.SetValuesSimple(unitModel.movePoints.ToString(), false);
                }
            }
        }

        /// <summary>
        /// pointValue is shown under the "CHARGE" key with the "icn_charge" sprite; a value of zero
        /// or less adds no cell.
        /// </summary>
        protected void SetComboStat(UnitModel unitModel)
        {
            if (unitModel != null && unitModel.pointValue > 0)
            {
                HudUnitInfoStatCellView comboCell = AddCell(EStatCellType.combo, unitModel);
                if (comboCell)
                {   
                    comboCell.SetValuesSimple(unitModel.pointValue.ToString(), false);
                }
            }
        }

        /// <summary>
        /// Armor and evade split on hasRecharge: this setter handles armor components without
        /// recharge and SetEvadeStat handles those with it. A unit therefore gets at most one of
        /// the two cells.
        /// </summary>
        protected void SetArmorStat(UnitModel unitModel)
        {
            ArmorComponentModel armorComponent = unitModel.GetComponent<ArmorComponentModel>();
            ArmorComponentVisual armorVisual = null;

            if (armorComponent == null || armorComponent.hasRecharge)
            {
                return;
            }

            HudUnitInfoStatCellView armorCell = AddCell(EStatCellType.armor, unitModel);
            if (!armorCell)
            {
                return;
            }

            // For buildings, the view is found through the tile's terrain cast to BuildingModel.
            // For other units, the unit's own game object is used and skipped when none is
            // returned.
            if (unitModel.isBuilding)
            {
                if (buildingGameObjectService != null)
                {
                    BuildingView visual = buildingGameObjectService.GetGameObject(unitModel.currentTile.terrain as BuildingModel, false).GetComponent<BuildingView>();
                    armorVisual = visual.GetVisualComponent<ArmorComponentVisual>();
                }
            }
            else
            {
                if (unitGameObjectService != null)
                {
                    var gameObject = unitGameObjectService.GetGameObject(unitModel, true);
                    if(gameObject != null)
                    {
                        UnitView visual = gameObject.GetComponent<UnitView>();
                        armorVisual = visual.GetVisualComponent<ArmorComponentVisual>();
                    }
                }
            }

            // A charge count found on the view is shown in preference to the model's count.
            if (armorVisual != null)
            {
                armorCell.SetValuesSimple(armorVisual.armorCharges.ToString(), false);
            }
            else
            {
                armorCell.SetValuesSimple(armorComponent.armorCharges.ToString(), false);
            }
        }

        /// <summary>
        /// Only armor components with recharge reach this cell. The view is consulted only when
        /// hasArmorChargeAbility is set; otherwise the model's charge count is shown directly.
        /// </summary>
        protected void SetEvadeStat(UnitModel unitModel)
        {
            ArmorComponentModel armorComponent = unitModel.GetComponent<ArmorComponentModel>();
            ArmorComponentVisual armorVisual = null;

            if (armorComponent == null || !armorComponent.hasRecharge)
            {
                return;
            }

            HudUnitInfoStatCellView evadeCell = AddCell(EStatCellType.evade, unitModel);
            if (!evadeCell)
            {
                return;
            }

            if (armorComponent.hasArmorChargeAbility)
            {
                if (unitModel.isBuilding)
                {
                    if (buildingGameObjectService != null)
                    {
                        BuildingView visual = buildingGameObjectService.GetGameObject(unitModel.currentTile.terrain as BuildingModel, false).GetComponent<BuildingView>();
                        armorVisual = visual.GetVisualComponent<ArmorComponentVisual>();
                    }
                }
                else
                {
                    if (unitGameObjectService != null)
                    {
                        var gameObject = unitGameObjectService.GetGameObject(unitModel, true);
                        if (gameObject != null)
                        {
                            UnitView visual = gameObject.GetComponent<UnitView>();
                            armorVisual = visual.GetVisualComponent<ArmorComponentVisual>();
                        }
                    }
                }
            }

            if (armorVisual != null)
            {
                evadeCell.SetValuesSimple(armorVisual.armorCharges.ToString(), false);
            }
            else
            {
                evadeCell.SetValuesSimple(armorComponent.armorCharges.ToString(), false);
            }
        }

        /// <summary>
        /// A cell is added whenever an EffectComponentModel exists. If both heal and damage are
        /// zero or less, the cell keeps AddCell's "-". If both are positive, the damage value
        /// written second replaces the heal value.
        /// </summary>
        protected void SetHealingStat(UnitModel unitModel, UnitModel unitModel2)
        {
            EffectComponentModel effectComponent = unitModel.GetComponent<EffectComponentModel>();
            if (effectComponent == null)
            {
                return;
            }

            HudUnitInfoStatCellView healingCell = AddCell(EStatCellType.healing, unitModel);
            if (effectComponent != null && healingCell != null)
            {
                if (effectComponent.heal > 0)
                {
                    if (unitModel2 != null && !isMatchHUDStats)
                    {
                        var effectComponent2 = unitModel2.GetComponent<EffectComponentModel>();
                        healingCell.SetValuesDiff(effectComponent.heal.ToString(), effectComponent2.heal.ToString(), ColorID.Positive);
                    }
                    else
                    {
                        healingCell.SetValuesSimple(effectComponent.heal.ToString(), false);
                    }
                }

                // The damage branch ignores isMatchHUDStats, so it shows a diff whenever an
                // upgrade unit is given.
                if (effectComponent.damage > 0)
                {
                    if (unitModel2 != null)
                    {
                        var effectComponent2 = unitModel2.GetComponent<EffectComponentModel>();
                        healingCell.SetValuesDiff(effectComponent.damage.ToString(), effectComponent2.damage.ToString(), ColorID.Positive);
                    }
                    else
                    {
                        healingCell.SetValuesSimple(effectComponent.damage.ToString(), false);
                    }

                    // Overrides the name label set by AddCell, which was "TOMB_BOMB" for this
                    // case; the tooltip keeps "TOMB_BOMB".
                    healingCell.SetNameLabel("AOE_ATTACK");
                    healingCell.SetToolTipInfo("TOMB_BOMB");
                }
            }
        }

        /// <summary>
        /// Uses the hunter component's name as the raw label text and its upper-case form as the
        /// tooltip. Both are applied only when the cell has a name label.
        /// </summary>
        protected void SetCritStat(UnitModel unitModel, UnitModel unitModel2)
        {
            HunterComponentModel hunterComponent = unitModel.GetComponent<HunterComponentModel>();
            if (hunterComponent == null)
            {
                return;
            }

            HudUnitInfoStatCellView critCell = AddCell(EStatCellType.crit, unitModel);
            if (hunterComponent != null && critCell != null)
            {
                if (critCell.nameLabel != null)
                {
                    critCell.nameLabel.SetLabel(hunterComponent.name);
                    critCell.SetToolTipInfo(hunterComponent.name.ToUpper());
                }

                // combatFactor is truncated to an int before doubling, so 2.5 becomes 2 and then 4
                // when charging. The next unit's value is doubled based on the current unit's
                // charging flag.
                int massSys = (int)hunterComponent.combatFactor;
                if (unitModel.charging)
                {
                    massSys *= 2;
                }
                if (unitModel2 != null)
                {
                    HunterComponentModel hunter2 = unitModel2.GetComponent<HunterComponentModel>();
                    int massSys2 = (int)hunter2.combatFactor;
                    if (unitModel.charging)
                    {
                        massSys2 *= 2;
                    }
                    critCell.SetValuesDiff(massSys.ToString(), massSys2.ToString(), ColorID.Positive);
                }
                else
                {
                    critCell.SetValuesSimple(massSys.ToString(), false);
                }
            }
        }

        /// <summary>
        /// Lifesteal covers a negative selfEffect that applies on every hit; when it applies only
        /// on a kill, SetConsumeStat shows it instead. The value is damage times the negated
        /// selfEffect, truncated: 5 × 0.5 = 2.5 shows as 2.
        /// </summary>
        protected void SetLifestealStat(UnitModel unitModel, UnitModel unitModel2)
        {
            AttackComponentModel attackComponent = unitModel.attackComponent;
            if (attackComponent == null || attackComponent.selfEffect >= 0 || attackComponent.selfEffectOnKill)
            {
                return;
            }

            HudUnitInfoStatCellView lifestealCell = AddCell(EStatCellType.lifesteal, unitModel);
            if (lifestealCell != null)
            {
                int selfHeal = (int)(attackComponent.damage * -attackComponent.selfEffect);
                if (unitModel2 != null)
                {
                    int selfHeal2 = (int)(unitModel2.attackComponent.damage * -unitModel2.attackComponent.selfEffect);
                    lifestealCell.SetValuesDiff(selfHeal.ToString(), selfHeal2.ToString(), ColorID.Positive);
                }
                else
                {
                    lifestealCell.SetValuesSimple(selfHeal.ToString(), false);
                }
            }
        }

        /// <summary>
        /// The aura component's name replaces the label and tooltip text set by AddCell. The value
        /// shown is its damage modifier, or current and next values when upgrading.
        /// </summary>
        protected void SetDamageBoostAuraStat(UnitModel unitModel, UnitModel unitModel2)
        {
            DamageModifierAuraComponentModel aoeComponent = unitModel.GetComponent<DamageModifierAuraComponentModel>();
            if (aoeComponent == null)
            {
                return;
            }

            HudUnitInfoStatCellView boostCell = AddCell(EStatCellType.damageboostaura, unitModel);
            if (boostCell != null)
            {
                boostCell.SetNameLabel(aoeComponent.name);
                boostCell.SetToolTipInfo(aoeComponent.name.ToUpper());
                if (unitModel2 != null)
                {
                    DamageModifierAuraComponentModel aoeComponent2 = unitModel2.GetComponent<DamageModifierAuraComponentModel>();
                    boostCell.SetValuesDiff(aoeComponent.damageModifier.ToString(), aoeComponent2.damageModifier.ToString(), ColorID.Positive);
                }
                else
                {
                    boostCell.SetValuesSimple(aoeComponent.damageModifier.ToString(), false);
                }
            }
        }

        /// <summary>
        /// Only a positive loot bonus adds a cell; the bonus is shown as-is.
        /// </summary>
        protected void SetScavengerStat(UnitModel unitModel)
        {
            LootComponentModel lootComponent = unitModel.GetComponent<LootComponentModel>();
            if (lootComponent == null || lootComponent.lootBonus <= 0)
            {
                return;
            }

            HudUnitInfoStatCellView scavengerCell = AddCell(EStatCellType.scavenger, unitModel);
            if (scavengerCell != null)
            {
                scavengerCell.SetValuesSimple(lootComponent.lootBonus.ToString(), false);
            }
        }

        /// <summary>
        /// Needs at least one pbaoe charge. The value is damage times pbaoeDamagePct, truncated, so
        /// 6 × 0.5 shows 3. This check also makes SetTargetDeployStat skip its cell.
        /// </summary>
        protected void SetAOEDeployStat(UnitModel unitModel, UnitModel unitModel2)
        {
            AttackComponentModel attackComponent = unitModel.attackComponent;
            if (attackComponent == null || attackComponent.pbaoeCharges < 1)
            {
                return;
            }

            HudUnitInfoStatCellView aoeDeployCell = AddCell(EStatCellType.aoestrike, unitModel);
            if (aoeDeployCell != null)
            {
                int aoeDamage = (int)(attackComponent.damage * attackComponent.pbaoeDamagePct);
                if (unitModel2 != null)
                {
                    int aoeDamage2 = (int)(unitModel2.attackComponent.damage * unitModel2.attackComponent.pbaoeDamagePct);
                    aoeDeployCell.SetValuesDiff(aoeDamage.ToString(), aoeDamage2.ToString(), ColorID.Positive);
                }
                else
                {
                    aoeDeployCell.SetValuesSimple(aoeDamage.ToString(), false);
                }
            }
        }

        /// <summary>
        /// Needs both the neurospecial flag and positive explosion damage; the next unit's damage
        /// is read without checking its flag.
        /// </summary>
        protected void SetNeuromancerExplosionStat(UnitModel unitModel, UnitModel unitModel2)
        {
            if (!unitModel.neurospecial || unitModel.neurospecialExplosionDamage <= 0)
            {
                return;
            }

            HudUnitInfoStatCellView NeuroExplosionCell = AddCell(EStatCellType.neurospecialexplosion, unitModel);
            if (NeuroExplosionCell != null)
            {
                int neuroDamage = unitModel.neurospecialExplosionDamage;
                if (unitModel2 != null)
                {
                    int neuroDamage2 = unitModel2.neurospecialExplosionDamage;
                    NeuroExplosionCell.SetValuesDiff(neuroDamage.ToString(), neuroDamage2.ToString(), ColorID.Positive);
                }
                else
                {
                    NeuroExplosionCell.SetValuesSimple(neuroDamage.ToString(), false);
                }
            }
        } 
        
        /// <summary>
        /// Same formula as lifesteal, damage × -selfEffect truncated, but only for units whose self
        /// effect applies on a kill.
        /// </summary>
        protected void SetConsumeStat(UnitModel unitModel, UnitModel unitModel2)
        {
            AttackComponentModel attackComponent = unitModel.attackComponent;
            if (attackComponent == null || !attackComponent.selfEffectOnKill)
            {
                return;
            }

            HudUnitInfoStatCellView consumeCell = AddCell(EStatCellType.consume, unitModel);
            if (consumeCell != null)
            {
                int selfHeal = (int)(attackComponent.damage * -attackComponent.selfEffect);
                if (unitModel2 != null)
                {
                    int selfHeal2 = (int)(unitModel2.attackComponent.damage * -unitModel2.attackComponent.selfEffect);
                    consumeCell.SetValuesDiff(selfHeal.ToString(), selfHeal2.ToString(), ColorID.Positive);
                }
                else
                {
                    consumeCell.SetValuesSimple(selfHeal.ToString(), false);
                }
            }
        }

        /// <summary>
        /// Trait-only cell: it has no value, so it keeps the "-" placeholder written by AddCell.
        /// The frenzy, zombiekill, global deploy, hollowpoint, pull, quickstrike, strafe, swap and
        /// target deploy cells behave the same way.
        /// </summary>
        protected void SetEchoStat(UnitModel unitModel)
        {
            if (!unitModel.echo)
            {
                return;
            }

            AddCell(EStatCellType.echo, unitModel);
        }

		protected void SetFrenzyStat(UnitModel unitModel)
		{
			FrenzyComponentModel frenzyComponent = unitModel.GetComponent<FrenzyComponentModel>();
			if(frenzyComponent == null)
			{
				return;
			}

			AddCell(EStatCellType.frenzy, unitModel);
		}
        
		protected void SetZombiekillStat(UnitModel unitModel)
		{
			SpawnOnKillComponentModel spawnOnKiLLComponent = unitModel.GetComponent<SpawnOnKillComponentModel>();
			if(spawnOnKiLLComponent == null)
			{
				return;
			}

			AddCell(EStatCellType.zombiekill, unitModel);
		}

		/// <summary>
		/// A deploy range of 20 or more counts as global; smaller ranges add no cell.
		/// </summary>
		protected void SetGlobalDeployStat(UnitModel unitModel)
        {
            UnitDeployComponentModel unitDeployComponent = unitModel.GetComponent<UnitDeployComponentModel>();
            if (unitDeployComponent == null || unitDeployComponent.deployRange < 20)
            {
                return;
            }
            AddCell(EStatCellType.globaldeploy, unitModel);
        }

        protected void SetHollowpointStat(UnitModel unitModel)
        {
            AttackComponentModel attackComponent = unitModel.attackComponent;
            if (attackComponent == null || !attackComponent.hollowpoint)
            {
                return;
            }
            AddCell(EStatCellType.hollowpoint, unitModel);
        }

        /// <summary>
        /// One displacement component yields at most one of knockback, pull or swap. Swap takes
        /// precedence, then a positive distance means knockback and a negative one means pull; a
        /// distance of zero adds nothing.
        /// </summary>
        protected void SetKnockbackStat(UnitModel unitModel)
        {
            DisplacementComponentModel displaceComponent = unitModel.GetComponent<DisplacementComponentModel>();
            if (displaceComponent == null || displaceComponent.swapPosition || displaceComponent.distance <= 0)
            {
                return;
            }

            HudUnitInfoStatCellView knockbackCell = AddCell(EStatCellType.knockback, unitModel);
            if (knockbackCell != null)
            {
                knockbackCell.SetValuesSimple(displaceComponent.distance.ToString(), false);
            }
        }

        protected void SetPullStat(UnitModel unitModel)
        {
            DisplacementComponentModel displaceComponent = unitModel.GetComponent<DisplacementComponentModel>();
            if (displaceComponent == null || displaceComponent.swapPosition || displaceComponent.distance >= 0)
            {
                return;
            }
            AddCell(EStatCellType.pull, unitModel);
        }

        /// <summary>
        /// Needs attack-on-deploy without deploy-on-enemy; the deploy-on-enemy case belongs to
        /// SetTargetDeployStat.
        /// </summary>
        protected void SetQuickstrikeStat(UnitModel unitModel)
        {
            UnitDeployComponentModel unitDeployComponent = unitModel.GetComponent<UnitDeployComponentModel>();
            if (unitDeployComponent == null || !unitDeployComponent.canAttackOnDeploy || unitDeployComponent.deployOnEnemy)
            {
                return;
            }
            AddCell(EStatCellType.quickstrike, unitModel);
        }

        protected void SetStrafeStat(UnitModel unitModel)
        {
            if (!unitModel.strafe)
            {
                return;
            }
            AddCell(EStatCellType.strafe, unitModel);
        }

        protected void SetSwapStat(UnitModel unitModel)
        {
            DisplacementComponentModel displaceComponent = unitModel.GetComponent<DisplacementComponentModel>();
            if (displaceComponent == null || !displaceComponent.swapPosition)
            {
                return;
            }
            AddCell(EStatCellType.swap, unitModel);
        }

        protected void SetTargetDeployStat(UnitModel unitModel)
        {
            AttackComponentModel attackComponent = unitModel.attackComponent;
            // A unit with pbaoe charges already shows the aoe strike cell, so target deploy is not
            // added as well.
            if (attackComponent != null && attackComponent.pbaoeCharges > 0) // targetdeploy override
            {
                return;
            }

            UnitDeployComponentModel unitDeployComponent = unitModel.GetComponent<UnitDeployComponentModel>();
            if (unitDeployComponent == null || !unitDeployComponent.deployOnEnemy)
            {
                return;
            }
            AddCell(EStatCellType.targetdeploy, unitModel);
        }

        /// <summary>
        /// Claims the next slot and fills in its defaults, and callers overwrite the value
        /// afterwards. It returns null, without advancing the index, when the slot is empty or the
        /// pool is full, so every caller must null-check the result.
        /// </summary>
        protected HudUnitInfoStatCellView AddCell(EStatCellType type, UnitModel unitModel)
        {
            if (currentCellIndex < statCells.Length)
            {
                HudUnitInfoStatCellView statCell = statCells[currentCellIndex];
                // An empty slot is not skipped: the index stays put, so every later setter reaches
                // the same slot and also gets null.
                if (!statCell)
                {
                    return null;
                }

                statCell.gameObject.SetActive(true);

                if (statCell.icon)
                {
                    statCell.icon.spriteName = getIconName(type, unitModel);
                }

                if (statCell.nameLabel)
                {
                    statCell.nameLabel.SetLabel(getLocalizationKey(type, unitModel));
                }

                statCell.SetToolTipInfo(getLocalizationKey(type, unitModel));

                // Placeholder value; trait-only cells never replace it.
                statCell.SetValuesSimple("-", false);

                ++currentCellIndex;
                return statCell;
            }
            else
            {
                // In this case the index is not advanced, so each remaining setter that applies
                // logs its own error.
                Logger.Error("Unit " + unitModel + "has too many traits to display. Ignoring" + type);
            }
            return null;
        }

        /// <summary>
        /// Clears values and hides every slot from currentCellIndex to the end of the array, then
        /// scales the section.
        /// </summary>
        private void SetStatsSectionSize()
        {
            for (int cellIndex = currentCellIndex; cellIndex < statCells.Length; ++cellIndex)
            {
                if (statCells[cellIndex])
                {
                    statCells[cellIndex].SetValuesDisabled();
                    statCells[cellIndex].gameObject.SetActive(false);
                }
            }

            if (statScaleNode != null)
            {
                // With STATCELLCOUNT of 8, the reduced scale applies once more than 6 cells are
                // used. So 7 cells gives scaleWithManyStats (0.9 by default) and 6 cells gives
                // 1.0.
                float scale = (currentCellIndex > (STATCELLCOUNT - 2)) ? scaleWithManyStats : 1.0f;
                statScaleNode.localScale = new Vector3(scale, scale, scale);
            }
        }
	}
}
