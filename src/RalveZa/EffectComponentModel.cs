/*
 * Applies area heals or damage from a unit to its adjacent tiles at turn boundaries and packages
 * what happened for the client. OnPreEndTurn heals at the owner's turn end or ticks the cooldown,
 * and OnPostNewTurn deals damage once the cooldown has run out. Both go through
 * GenerateCommandResult, which filters neighbours by the building/unit and enemy/ally flags. Heals
 * use MedicEffect.HealUnit and damage uses DamageUnit, each producing an Effect entry in an
 * EffectComponentResult. Only the cooldown counter is saved and restored through the JSON state
 * methods.
 */
using UnityEngine;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RalveZa
{
    public class Effect
    {
        public UnitModel unit;
        /// <summary>
        /// Set by GenerateCommandResult to the building under a building unit, or null.
        /// </summary>
        public BuildingModel buildingHack;
    }

    public class MedicEffect : Effect
    {
        public int heal;
        public int newHp;
        public MedicEffect(UnitModel unit, int heal, int newHp) {
            this.unit = unit;
            this.heal = heal;
            this.newHp = newHp;
        }

        /// <summary>
        /// Returns null for a unit already at full hp; otherwise heals at most the missing hp.
        /// Example: hp 7 of 10 with heal 5 heals 3. In preview hp is untouched, so newHp reports
        /// the unhealed value.
        /// </summary>
        public static MedicEffect HealUnit(UnitModel unit, int heal, bool isPreview) {
            if (unit.hp == unit.hpMax) {
                return null;
            }
            var missingHp = unit.hpMax - unit.hp;
            int actualHealed = Math.Min(missingHp, heal);
           
            if (isPreview == false)
            {
                unit.hp += actualHealed;
            }

            return new MedicEffect(unit, actualHealed, unit.hp);
        }
    }

    public class DamageEffect : Effect {
        public TotalAttackDamageResult attackResult;
        /// <summary>
        /// Collects the target's per-attack component results and, if the target died, its destroy
        /// result.
        /// </summary>
        public DamageAffectedTarget damageAffectedTarget = new DamageAffectedTarget();
        public int newHp;
    }

    public class EffectComponentResult : ComponentResult
    {
        public override ComponentType componentType
        {
            get { return ComponentType.EFFECT; }
        }

        public int coolDownCounter;
        public List<Effect> effectOnUnits = new List<Effect>();

        /// <summary>
        /// Filled only when the owning unit destroys itself after the effect.
        /// </summary>
        public DestroyUnitPlayerHelperCommandResult selfDestroy;
    }

    public class EffectComponentStateVO : ComponentStateVO
    {
        public int coolDownCounter;
    }

    public class EffectComponentModel : ComponentModel, ICommandComponentModel, ISaveLoadStateComponentModel
    {


        public int heal;
        public int damage;
        public bool affectBuilding;
        public bool affectUnit;
        public bool affectEnemy;
        public bool affectAlly;

        public int coolDownTurns;
        public bool selfDieOnEffect;
        public bool startWithCoolDown;

        /// <summary>
        /// -1 means no cooldown at all, a positive value counts turn ends still to wait, and 0
        /// means ready.
        /// </summary>
        public int coolDownCounter;


        public EffectComponentModel(EffectComponentVO vo) : base(vo) {
            heal = vo.heal;
            damage = vo.damage;
            affectBuilding = vo.affect_building;
            affectUnit = vo.affect_unit;
            affectEnemy = vo.affect_enemy;
            affectAlly = vo.affect_ally;

            coolDownTurns = vo.cool_down_turns;
            selfDieOnEffect = vo.self_die_on_effect;
            startWithCoolDown = vo.start_with_cool_down;

            // Example: start_with_cool_down with 2 cool-down turns gives 2; without it the counter
            // is -1.
            coolDownCounter = startWithCoolDown ? coolDownTurns : -1;

            if (string.IsNullOrEmpty(visualId))
            {
                visualId = "default_effect_component";
            }
        }

        /// <summary>
        /// Only the cooldown counter is persisted; the configured values come from the VO.
        /// </summary>
        protected override ComponentStateVO GetState()
        {
            return new EffectComponentStateVO
            {
                coolDownCounter = coolDownCounter,
            };
        }

        public string GetStateString()
        {
            return JsonConvert.SerializeObject(GetState());
        }

        protected override void SetState(ComponentStateVO state)
        {
            // The explicit cast throws InvalidCastException if given another state type.
            var castedState = (EffectComponentStateVO) state;
            coolDownCounter = castedState.coolDownCounter;
        }

        public void SetStateString(string stateString)
        {
            SetState(JsonConvert.DeserializeObject<EffectComponentStateVO>(stateString));
        }

        public override ComponentResult OnSync() {
            return new EffectComponentResult() {
                coolDownCounter = coolDownCounter,
            };
        }

        public ComponentResult OnPostAttack(AttackUnitPlayerCommand command, AttackUnitCommandResult result) {
            return null;

        }

        public ComponentResult OnPostMovePreAttack(AttackUnitPlayerCommand command)
        {
            return null;
        }

        public ComponentResult OnPostMove(WaitUnitPlayerCommand command) {
            return null;
        }

        public ComponentResult OnPreEndTurn(EndTurnPlayerCommand command) {
            PlayerStateModel playerState = BattleCoreInjections.singletons.match.state.currentPlayerState;
            PlayerStateModel owner = associatedUnit.owner;

            // A healer applies its effect at its owner's turn end and returns before the cooldown
            // step, so the counter is not ticked on that call.
            if (heal > 0 && playerState == owner) { //heal before the owner's turn ends
                return GenerateCommandResult(command.result);
            }

            if (coolDownCounter < 0) { //permament effect - no cooldown
                return null;
            }

            // Counts down to 0 and stays there; e.g. 2 becomes 1, then 0, then stays 0.
            if (coolDownCounter > 0) {
                coolDownCounter--;
            }
            return new EffectComponentResult() {
                coolDownCounter = coolDownCounter,
            };
        }

        public ComponentResult OnPostNewTurn(StartNewTurnPlayerCommand command) {
            // A counter of -1 also passes, so damage without a cooldown fires every new turn.
            if (damage > 0 && coolDownCounter <= 0) //do damage after all units healed
            { 
                return GenerateCommandResult(command.result);
            }
            return null;
        }

        public ComponentResult OnPostCreate(CreateUnitPlayerCommand command) {
            // Reports the starting counter so a freshly created unit shows its cooldown.
            return new EffectComponentResult() {
                coolDownCounter = coolDownCounter,
            };
        }

        public ComponentResult OnPostLoad(LoadUnitPlayerCommand command) {
            return null;
        }

        public ComponentResult OnPostUnloadTarget(UnloadUnitPlayerCommand command) {
            return null;
        }

        public ComponentResult OnPostUnloadSource(UnloadUnitPlayerCommand command) {
            return null;
        }

        public ComponentResult OnDeath()
        {
            return null;
        }

        private ComponentResult GenerateCommandResult(IPlayerCommandResult cmdResult) {
            var result = new EffectComponentResult();



            // A unit with no tile affects nothing.
            if (associatedUnit.currentTile == null) {
                return null;
            }

            var adjacents = BattleCoreInjections.singletons.match.map.grid.GetAdjacentTiles(associatedUnit.currentTile.position);
            int unitsAffected = 0;
            foreach (var tile in adjacents) {
                // Each neighbour must exist, be of an enabled kind (building or unit) and side
                // (enemy or ally), and not be marked healedThisTurn.
                var unit = tile.unit;
                if (unit == null) {
                    continue;
                }
                //check if to work on this unit type:
                if (unit.isBuilding ? !affectBuilding : !affectUnit) {
                    continue;
                }
                if (unit.IsEnemy(associatedUnit.owner) ? !affectEnemy : !affectAlly) {
                    continue;
                }

                if (unit.healedThisTurn)
                {
                    continue;
                }
                
                // Null when the unit is not a building or its terrain is not a BuildingModel.
                BuildingModel building = unit.isBuilding ? unit.currentTile.terrain as BuildingModel : null;

                Effect effectResult = null;
                // When both heal and damage are set, the heal is still applied, but effectResult
                // is overwritten by the damage entry. Only damage entries count toward
                // unitsAffected.
                if (heal > 0) {
                    effectResult = MedicEffect.HealUnit(unit, heal, false);
                    if (effectResult != null) {
                        BattleCoreInjections.singletons.matchTrackEventService.HandleUnitHealingUnit(associatedUnit, ((MedicEffect)effectResult).heal, false);
                    }
                }

                if (damage > 0) {
                    effectResult = DamageUnit(unit, cmdResult);
                    if (effectResult != null) {
                        unitsAffected += 1;
                        
                    }
                }

                
                if (effectResult != null) {
                    effectResult.buildingHack = building;
                }
                // A null entry is added when the heal had nothing to do, so consumers must handle
                // nulls. The emptiness check below counts every neighbour that passed the filters.
                result.effectOnUnits.Add(effectResult);

            }
            
            // Sent on every call, including with 0, before the early return below.
            BattleCoreInjections.singletons.matchTrackEventService.HandleUnitDamageUnitFromAOE(associatedUnit, unitsAffected, false);
            
            // Without self-destruction and with no neighbours reached, nothing is reported and the
            // cooldown is not restarted.
            if (!selfDieOnEffect && result.effectOnUnits.Count == 0) {
                return null;
            }

            // Only damage restarts the cooldown; e.g. 3 cool-down turns set the counter back to 3.
            if (damage > 0 && coolDownTurns > 0) {
                coolDownCounter = coolDownTurns;
            }
            result.coolDownCounter = coolDownCounter;

            if (selfDieOnEffect) {
                // Self-destruction happens even when no neighbour was affected.
                result.selfDestroy = BattleCoreInjections.singletons.destroyUnitHelperService.Execute(associatedUnit.owner, associatedUnit, cmdResult, false);
            }

            return result;
        }

        private Effect DamageUnit(UnitModel targetUnit, IPlayerCommandResult cmdResult) {
            var effect = new DamageEffect();
            effect.unit = targetUnit;

            var attackingUnit = associatedUnit;
            // The damage is calculated with the owner's own attack component, before the armor
            // charge below is removed.
            effect.attackResult = BattleCoreInjections.singletons.combatCalculations.CalculateAttackResult(attackingUnit, targetUnit, attackingUnit.attackComponent, false);
            
            ArmorComponentModel armorComponent = targetUnit.GetComponent<ArmorComponentModel>();
            // Each area hit uses up one armor charge if any remain.
            if (armorComponent != null && armorComponent.armorCharges > 0) {
                armorComponent.armorCharges--;
            }

            targetUnit.ApplyDamage(effect.attackResult.totalDamage);

            effect.newHp = targetUnit.hp;

            // Only the target's OnPostAttackOnTarget hooks run here; the displacement component
            // returns null from that hook.
            foreach (IPerAttackComponentModel perAttackComponent in targetUnit.GetPerAttackComponents())
            {
                var attackingUnitPerAttackResult = perAttackComponent.OnPostAttackOnTarget(attackingUnit, targetUnit,
                    isCounterAttack: false, isPreview: false);
                if (attackingUnitPerAttackResult != null)
                {
                    effect.damageAffectedTarget.targetComponentResults.Add(attackingUnitPerAttackResult);
                }
            }

           
            if (!targetUnit.isAlive)
            {
                // A killed target is destroyed on the owner's behalf and recorded in the effect.
                effect.damageAffectedTarget.targetDestroyed = BattleCoreInjections.singletons.destroyUnitHelperService.Execute(associatedUnit.owner, targetUnit, cmdResult, false);
            }
            
            return effect;
        }
    }
}
