/*
 * Holds one unit's attack settings, copied from an AttackComponentVO, and runs an attack command
 * from movement through to counter-attacks. Execute and PreView both go through ExecuteInternal.
 * It moves the unit with the cached MovementComponentModel and calls the command components'
 * hooks. It then spends the attack and runs UnitAttack once per salvo, lets surviving targets
 * counter, and raises tracking events. UnitAttackPerAttack and UnitAttackForTarget build the
 * per-salvo and per-target results, covering warden redirection, self effects and per-attack
 * component hooks. PreView pushes local state on the attacker, the targets and any protecting
 * wardens before running the same sequence, and pops it afterwards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalveZa {
	/// <summary>
	/// Snapshot for PushState/PopState that carries the owner's objectivesBonusPoints, so the
	/// owner's bonus can be restored afterwards.
	/// </summary>
	public class AttackComponentStateVO : ComponentStateVO {

		public int ownerObjectivePoints;

		public AttackComponentStateVO () : base () {
		}
	}

	public class AttackComponentModel : ActionComponentModel, ICombatComponentModel {
		public int damage;
		public float selfEffect;
		public bool cantDieOnSelfEffect;
		public bool selfEffectOnKill;
		public string attack_type;
		/// <summary>
		/// Exact tile distances this attack can reach; IsTileInAttackDistance needs an exact match,
		/// so [1, 3] reaches distance 1 or 3 but not 2.
		/// </summary>
		public List<int> range;

		/// <summary>
		/// Tile offsets from the target tile; a single entry is treated as a plain single-tile
		/// attack by IsAoeAttack.
		/// </summary>
		public List<Point2> aoe;

		/// <summary>
		/// Multiplies damage when this component counter-attacks; a value of zero or below keeps
		/// ExecuteInternal from choosing it for a counter.
		/// </summary>
		public float counterAttackMultiplier;
		public string cursor_type;
		public bool canMoveAndAct;
		public int attackQuantity;
		public bool isArmorPiercing;
		public bool hollowpoint;
		/// <summary>
		/// Salvos per normal attack; the VO constructor raises values below 1 to 1, and
		/// counter-attacks ignore it and use one.
		/// </summary>
		public int nrOfSalvos;

		/// <summary>
		/// The VO constructor overwrites the charge count and pbaoeDamagePct, but it leaves
		/// pbaoeBuildingDamagePct at its initializer value.
		/// </summary>
		public int pbaoeCharges;
		public float pbaoeDamagePct = 1f;
		public float pbaoeBuildingDamagePct = 0.5f;

		public bool canTargetBuildings;

		/// <summary>
		/// Set in AttachToUnit; ExecuteInternal uses it without a null check, so the component must
		/// be attached before any command runs.
		/// </summary>
		protected MovementComponentModel movementComponent;
		/// <summary>
		/// Instance flag set at the start of every ExecuteInternal call; SelfEffectCalc reads it to
		/// mark its self-heal tracking event as a preview or not.
		/// </summary>
		private bool isPreview;

		public AttackComponentModel() : base() {}

		public AttackComponentModel (AttackComponentVO vo) :	base(vo) {
			damage = vo.damage;
			selfEffect = vo.self_effect;
			cantDieOnSelfEffect = vo.cant_die_on_self_effect;
			attack_type = vo.attack_type;
			selfEffectOnKill = vo.self_effect_onkill;
			range = vo.range;
			// vo.aoe must be non-null here, because ConvertAll is called on it directly.
			aoe = vo.aoe.ConvertAll (p2vo => { return p2vo.ToPoint2 (); });
			counterAttackMultiplier = vo.counterattack;
			cursor_type = vo.cursor_type;
			canMoveAndAct = vo.can_move_and_act;
			attackQuantity = vo.attack_quantity;
			isArmorPiercing = vo.is_armor_piercing;
			hollowpoint = vo.hollowpoint;
			// Clamp so that a missing or zero salvo count still gives one attack, e.g. 0 becomes
			// 1, while 3 stays 3.
			nrOfSalvos = (vo.nr_of_salvos < 1) ? 1 : vo.nr_of_salvos;
			pbaoeCharges = vo.pbaoe_charges;
			pbaoeDamagePct = vo.pbaoe_damage_pct;
			canTargetBuildings = vo.can_target_buildings;
			// Falls back to a fixed visual when the VO gave none; visualId was already set by the
			// base constructor.
			if (string.IsNullOrEmpty (visualId)) {
				visualId = "default_attack_component";
			}
		}

		public override void AttachToUnit (UnitModel unit) {
			base.AttachToUnit(unit);
			// base.AttachToUnit must run first, because associatedUnit is read here.
			movementComponent = associatedUnit.GetComponent<MovementComponentModel>();
			unit.resetAttacks();
		}

		protected override ComponentStateVO GetState () {
			// When the unit has no owner, ownerObjectivePoints keeps its default of 0; SetState
			// likewise skips an ownerless unit.
			var state = new AttackComponentStateVO ();
			if (associatedUnit.owner != null) {
				state.ownerObjectivePoints = associatedUnit.owner.objectivesBonusPoints;
			}
			return (ComponentStateVO)state;
		}

		protected override void SetState (ComponentStateVO state) {
			// The cast expects a snapshot made by this class's GetState.
			var attackState = (AttackComponentStateVO)state;
			if (associatedUnit.owner != null) {
				associatedUnit.owner.objectivesBonusPoints = attackState.ownerObjectivePoints;
			}
		}

		/// <summary>
		/// Indirect means the attack can reach past adjacent tiles: [1] gives false, while [2] and
		/// [1, 2] give true, and an empty range gives false.
		/// </summary>
		public bool IsIndirectAttack () {
			if (
				range.Count > 1 ||
				(range.Count == 1 && range[0] > 1)
			) {
				return true;
			}
			return false;
		}

		public bool IsAoeAttack () {
			// Needs more than one offset, so an aoe of [(0,0)] counts as a single-target attack.
			if (aoe.Count > 1) {
				return true;
			}
			return false;
		}

		public bool IsTileInAttackDistance (TileModel currentTile, TileModel tileToCheck) {
			// Matches the distance against each range entry; an in-between distance does not
			// count.
			int distance = tileToCheck.Distance(currentTile);
			for (int i = 0; i < range.Count; i++) {
				int rangeInt = range[i];
				if (rangeInt == distance) {
					return true;
				}
			}
			return false;
		}

		public virtual IPlayerCommandResult Execute (MatchModel match, AttackUnitPlayerCommand command) {
			// Clearing the command's flag lets UnitAttackForTarget record stats and damage
			// tracking for a real attack.
			command.isPreview = false;

			return ExecuteInternal(match, command, false);
		}

		public virtual IPlayerCommandResult PreView (MatchModel match, AttackUnitPlayerCommand command) {
			var attackerUnit = command.unitModelFactory.GetModel(command.selectedUnitUid);
			var targetUnits = command.targetUnitUids.ConvertAll(uid => { return command.unitModelFactory.GetModel(uid); });
			command.isPreview = true;
			// Charging means the path has more steps than move points: 5 path uids give 4 steps,
			// which against 3 movePoints sets charging.
			if (command.pathUids != null && (command.pathUids.Count - 1 > attackerUnit.movePoints)) {
				attackerUnit.charging = true;
			} else {
				attackerUnit.charging = false;
			}

			List<UnitModel> previewedUnits = new List<UnitModel>();
			previewedUnits.Add(attackerUnit);

			foreach (var unit in targetUnits) {
				previewedUnits.Add(unit);
				UnitModel wardenUnit;
				// Wardens are added only for non-AoE attacks, matching the redirection in
				// UnitAttackForTarget, so a warden that will take the hit also has its state
				// pushed. The Contains check keeps a warden shared by several targets from being
				// pushed twice.
				if (!IsAoeAttack() && WardenComponentModel.IsUnitProtectedByWarden(unit, match, out wardenUnit) && !previewedUnits.Contains(wardenUnit)) {
					previewedUnits.Add(wardenUnit);
				}
			}

			// Every previewed unit is pushed before the run and popped after it, so the pushes and
			// pops pair in the same order.
			previewedUnits.ForEach(u => {
				u.PushLocalState();
			});
			var result = ExecuteInternal(match, command, isPreview: true);
			previewedUnits.ForEach(u => {
				u.PopLocalState();
			});

			return result;
		}

		protected virtual IPlayerCommandResult ExecuteInternal (MatchModel match, AttackUnitPlayerCommand command, bool isPreview) {
			this.isPreview = isPreview;
			AttackUnitCommandResult commandResult = new AttackUnitCommandResult ();

			// Movement runs first, so commandResult.unit and its currentTile, read just below,
			// reflect the position after the move.
			movementComponent.ExecuteMovePart(match, command, commandResult, isPreview);

			foreach (ICommandComponentModel component in commandResult.unit.GetCommandComponents ()) {
				ComponentResult localResult;
				localResult = component.OnPostMovePreAttack(command);
				if (localResult != null) {
					commandResult.moveComponentResults.Add (localResult);
				}
			}

			UnitModel sourceUnit = commandResult.unit;
			TileModel targetTile = match.map.grid.GetTileByUid (command.targetTileUid);

			// The salvos run on the component named by the command, which can be a different
			// instance from this one; IsAoeAttack below still uses this instance's aoe.
			var attackComponent = sourceUnit.GetAttackComponentById(command.attackComponentId);
			List<UnitModel> targetUnits = command.targetUnitUids.ConvertAll(uid => { return command.unitModelFactory.GetModel(uid); });
			// Recomputed here with the same rule as in PreView, using the unit held by the move
			// result.
			if (command.pathUids != null && (command.pathUids.Count - 1 > sourceUnit.movePoints)) {
				sourceUnit.charging = true;
			} else {
				sourceUnit.charging = false;
			}

			// A unit that can't attack returns with only its movement and pre-attack hook results.
			if (!sourceUnit.canAttack()) {
				return commandResult;
			}

			// A preview spends no attack and no moves; a strafing unit keeps its remaining moves
			// after attacking.
			if (!isPreview) {
				sourceUnit.attacksLeft--;
				if (!sourceUnit.strafe) { //If strafe, you have moves left, so don't lock the unit.
					sourceUnit.movesLeft = 0;
				}
			}

			List<AttackUnitCommandPerAttackResult> attackResults = attackComponent.UnitAttack(match, sourceUnit, targetTile, targetUnits, false, command, commandResult);
			commandResult.attackUnitCommandPerAttackResult.AddRange(attackResults);

			if (IsAoeAttack()) {
				BattleCoreInjections.singletons.matchTrackEventService.HandleUnitDamageUnitFromAOE(sourceUnit, targetUnits.Count, isPreview);
			}

			//Unit can celebrate on any of the attacks been performed in this action
			attackResults.Last().unitsCelebratingOnKill = sourceUnit.owner.units.Where(u => !u.isLoadedIntoUnit && u.unitClass != "SENSO_KILLSTREAK").ToList();

			// Counters happen only if the attacker survived every salvo.
			if (sourceUnit.isAlive) {
				foreach (UnitModel targetUnit in targetUnits) {
					// Each living target that can counter uses its best direct attack, provided
					// that attack has a positive multiplier and the attacker's tile is at one of
					// its exact range distances.
					if (targetUnit.isAlive &&
					    BattleCoreInjections.singletons.combatCalculations.CanTargetCounter(sourceUnit, targetUnit, attackComponent, null)) {
						AttackComponentModel targetBestAttackComponent = BattleCoreInjections.singletons.combatCalculations.GetBestAttack(targetUnit, sourceUnit, allowIndirect: false);
						if (targetBestAttackComponent != null
						    && targetBestAttackComponent.counterAttackMultiplier > 0
						    && targetBestAttackComponent.IsTileInAttackDistance(targetUnit.currentTile, sourceUnit.currentTile)) {
							var sourceUnits = new List<UnitModel>() { sourceUnit };
							// A counter is a single call to UnitAttackPerAttack on the target's
							// component, with no salvo loop.
							var counterAttackResult = targetBestAttackComponent.UnitAttackPerAttack(match, targetUnit, sourceUnit.currentTile, sourceUnits, true, command, commandResult);
							counterAttackResult.unitsCelebratingOnKill = targetUnit.owner.units.Where(u => !u.isLoadedIntoUnit && u.unitClass != "SENSO_KILLSTREAK").ToList();
							commandResult.attackUnitCommandPerAttackResult.Add(counterAttackResult);
						}
					}
				}
			}

			// The finished-moves signal is dispatched in previews as well.
			command.unitFinishedAllMovesSignal.Dispatch(sourceUnit, false);

			// Post-attack hooks run after counters, so they see the final health of the attacker
			// and the targets.
			foreach (ICommandComponentModel component in commandResult.unit.GetCommandComponents ()) {
				ComponentResult localResult;
				localResult = component.OnPostAttack(command, commandResult);
				if (localResult != null) {
					commandResult.attackComponentResults.Add (localResult);
				}
			}

			if (commandResult.isDeploy) {
				BattleCoreInjections.singletons.matchTrackEventService.HandleUnitAttackedUnitOnDeploy(commandResult.unit, isPreview);
			}

			if (commandResult.unit.charging) {
				BattleCoreInjections.singletons.matchTrackEventService.HandleUnitChargeAttack(commandResult.unit, isPreview);
			}

			return commandResult;
		}

		/// <summary>
		/// Runs one UnitAttackPerAttack per salvo and stops as soon as the attacker dies, e.g. 3
		/// salvos with the attacker dying on the second give 2 results.
		/// </summary>
		protected List<AttackUnitCommandPerAttackResult> UnitAttack(MatchModel match, UnitModel attackerUnit, TileModel targetTile, List<UnitModel> targetUnits, bool isCounterAttack, AttackUnitPlayerCommand command, AttackUnitCommandResult commandResult) {
			List<AttackUnitCommandPerAttackResult> attackResults = new List<AttackUnitCommandPerAttackResult>();

			var realAttacks = GetNrOfAttacks(isCounterAttack);
			for (int i = 0; i < realAttacks; i++) {
				var perAttackResult = UnitAttackPerAttack(match, attackerUnit, targetTile, targetUnits, isCounterAttack, command, commandResult);
				attackResults.Add(perAttackResult);
				if (!attackerUnit.isAlive) {
					break;
				}
			}
			return attackResults;
		}

		protected AttackUnitCommandPerAttackResult UnitAttackPerAttack(MatchModel match, UnitModel attackerUnit, TileModel targetTile, List<UnitModel> targetUnits, bool isCounterAttack, AttackUnitPlayerCommand command, AttackUnitCommandResult commandResult) {

			AttackUnitCommandPerAttackResult perAttackResult = new AttackUnitCommandPerAttackResult();
			perAttackResult.attackerUnit = attackerUnit;
			perAttackResult.attackerTile = attackerUnit.currentTile;
			perAttackResult.attackComponentUsed = this;
			perAttackResult.targetTile = targetTile;
			if (IsAoeAttack()) {
				perAttackResult.isAoeAttack = true;
				// The cast expects the grid to return a List of tiles.
				perAttackResult.affectedTiles = (List<TileModel>)match.map.grid.GetTilesByOffset(targetTile.position, aoe);
			}

			// The flag is cleared after the first list entry, even when that entry was already
			// dead and skipped.
			bool isFirstTarget = true;
			foreach (UnitModel target in targetUnits) {
				if (target.isAlive) {
					perAttackResult.affectedTargets.Add(UnitAttackForTarget(attackerUnit, target, match, perAttackResult, isCounterAttack, command, commandResult, isFirstTarget));
				}
				isFirstTarget = false;
			}

			return perAttackResult;
		}

		/// <summary>
		/// Returns the HP change applied to the attacker by this component's self effect.
		/// </summary>
		public SelfEffectResult SelfEffectCalc (UnitModel attackerUnit, int damage) {

			float selfEffectDamage;
			// A positive selfEffect is recoil based on the attacker's baseAttack, and a negative
			// one heals by a share of the damage dealt.
			if (selfEffect > 0) {
				selfEffectDamage = attackerUnit.baseAttack * selfEffect;
			} else {
				selfEffectDamage = damage * selfEffect;
			}
			var selfEffectResult = new SelfEffectResult ();
			// Truncates toward zero: baseAttack 10 × 0.25 = 2.5 gives 2 damage, and 7 damage ×
			// -0.5 = -3.5 gives -3, a heal of 3.
			int seConvertedToInt = (int)(selfEffectDamage < 0 ? Math.Ceiling (selfEffectDamage) : Math.Floor (selfEffectDamage));
			int hpBefore = attackerUnit.hp;
			if (seConvertedToInt != 0) {
				if (seConvertedToInt < 0) {
					// A unit already at full HP is not healed and raises no self-heal event.
					if (hpBefore != attackerUnit.hpMax) {
						attackerUnit.ApplyHeal (-seConvertedToInt);
						BattleCoreInjections.singletons.matchTrackEventService.HandleUnitSelfHealing(attackerUnit, isPreview);
					}
				} else {
					attackerUnit.ApplyDamage (seConvertedToInt);
				}
				// With cantDieOnSelfEffect, a unit brought to 0 HP is set back to 1.
				if (attackerUnit.hp ==0 && cantDieOnSelfEffect) {
					attackerUnit.hp = 1;
				}
			}
			// Positive means HP lost and negative means HP gained.
			selfEffectResult.damage = hpBefore - attackerUnit.hp;
			selfEffectResult.hpAfter = attackerUnit.hp;
			selfEffectResult.died = (attackerUnit.hp == 0);
			return selfEffectResult;
		}

		/// <summary>
		/// Merges the self effects of several targets hit in one salvo; se1's sign decides whether
		/// the pair counts as healing or as damage.
		/// </summary>
		public SelfEffectResult SelfEffectResultAdd(SelfEffectResult se1, SelfEffectResult se2) {
			var isHealing = (se1.damage < 0);
			var res = new SelfEffectResult();
			res.damage = se1.damage + se2.damage;
			// Keeps the later state: damage 2 to 8 HP, then 2 to 6 HP, gives damage 4 with hpAfter
			// 6.
			res.hpAfter = (isHealing) ? UnityEngine.Mathf.Max(se1.hpAfter, se2.hpAfter) : UnityEngine.Mathf.Min(se1.hpAfter, se2.hpAfter);
			res.died = (se1.died || se2.died);
			return res;
		}


		protected AffectedTarget UnitAttackForTarget(UnitModel attackerUnit, UnitModel selectedUnit, MatchModel match, AttackUnitCommandPerAttackResult result, bool isCounterAttack, AttackUnitPlayerCommand command, AttackUnitCommandResult commandResult, bool firstTarget) {
			// Records whether the attacker was alive before this hit, so attackerDestroyed is
			// filled only when the attacker dies during this call.
			bool defenderWasAlive = attackerUnit.isAlive;
			var perTargetResult = new AffectedTarget();

			var finalTarget = selectedUnit;
			perTargetResult.targetUnit = finalTarget;

			//Warden-Special -- Next line-ish
			UnitModel wardenUnit;

			// A non-AoE hit on a unit protected by a warden goes to the warden instead. The
			// warden's protection result is recorded, and all later damage and results use
			// finalTarget.
			if (!result.isAoeAttack && WardenComponentModel.IsUnitProtectedByWarden(selectedUnit, match, out wardenUnit)) {
				var wardenComponent = wardenUnit.GetComponent<WardenComponentModel>();
				perTargetResult.targetComponentResults.Add(wardenComponent.ApplyWardenProtection(selectedUnit, perTargetResult));
				finalTarget = wardenUnit;
			}
			perTargetResult.targetBuilding = finalTarget.isBuilding ? finalTarget.currentTile.terrain as BuildingModel : null;

			perTargetResult.targetOwner = finalTarget.owner;
			// Starting health is captured before damage, for the kill checks and the result
			// deltas.
			perTargetResult.attackerUnitInitialHealth = attackerUnit.hp;
			perTargetResult.targetUnitInitialHealth = finalTarget.hp;
			perTargetResult.targetTile = finalTarget.currentTile;

			var attackResult = BattleCoreInjections.singletons.combatCalculations.CalculatePerAttackResult(attackerUnit, finalTarget, this, isCounterAttack);
			int finalDamage = attackResult.finalDamage;
			perTargetResult.attackDamageResult = attackResult;

			if (!command.isPreview) {
				attackerUnit.owner.stats.AddDamage(finalDamage);
			}
			// Damage is applied even in preview; PreView relies on popping local state afterwards.
			finalTarget.ApplyDamage(finalDamage);

			// A selfEffect of 0 skips self effects entirely; across several targets in one salvo,
			// the effects accumulate in result.selfEffectResult.
			if (selfEffect != 0) {
				// With selfEffectOnKill, the effect applies only when the damage reaches the
				// target's starting HP, that is when the hit kills it.
				if (!selfEffectOnKill || (finalDamage >= perTargetResult.targetUnitInitialHealth)) {
					if (result.selfEffectResult != null) {
						result.selfEffectResult = SelfEffectResultAdd(result.selfEffectResult, SelfEffectCalc (attackerUnit, finalDamage));
					} else {
						result.selfEffectResult = SelfEffectCalc (attackerUnit, finalDamage);
					}
					BattleCoreLogger.Log(result.attackerUnit.UnitVo.unit_class + " " + result.attackerUnit.uid + " did self effect: " + result.selfEffectResult.damage + ", result HP: " + result.selfEffectResult.hpAfter);
				}
			}

			// Component result
			// Neuromancer-Special
			if (!command.isPreview && attackerUnit.neurospecial && !finalTarget.isBuilding) {
				// On a real hit against a non-building, the target is stunned for one turn and
				// stores the attacker's explosion damage.
				finalTarget.neuromancerDeathDamage = attackerUnit.neurospecialExplosionDamage;
				finalTarget.stunnedTurnsLeft = 1;
			}

			// Attacker-side hooks run before the target-side hooks, and both run after damage and
			// self effect.
			foreach (IPerAttackComponentModel component in attackerUnit.GetPerAttackComponents()) {
				var localResult = component.OnPostAttackPerTarget(attackerUnit, finalTarget, isCounterAttack, command.isPreview);
				if (localResult != null) {
					perTargetResult.attackerComponentResults.Add(localResult);
				}
			}

			foreach (IPerAttackComponentModel component in finalTarget.GetPerAttackComponents()) {
				var localResult = component.OnPostAttackOnTarget(attackerUnit, finalTarget, isCounterAttack, command.isPreview);
				if (localResult != null) {
					perTargetResult.targetComponentResults.Add(localResult);
				}
			}

			if (!command.isPreview) {
				BattleCoreInjections.singletons.matchTrackEventService.HandleDamageToUnit(attackerUnit.owner, finalTarget, finalDamage);
			}

			if (!finalTarget.isAlive) {
				perTargetResult.targetDestroyed = BattleCoreInjections.singletons.destroyUnitHelperService.Execute(attackerUnit.owner, finalTarget, commandResult, command.isPreview);
				// The kill counts as instant when the target started at full HP.
				bool isInstantKill = perTargetResult.targetUnitInitialHealth == finalTarget.hpMax;
				BattleCoreInjections.singletons.matchTrackEventService.HandleUnitDestroyedUnit(attackerUnit, finalTarget, isCounterAttack, isInstantKill, command.isPreview);
			}

			if (defenderWasAlive && !attackerUnit.isAlive) {
				// The attacker's destruction is credited to the owner of the unit that was
				// actually hit.
				perTargetResult.attackerDestroyed = BattleCoreInjections.singletons.destroyUnitHelperService.Execute(finalTarget.owner, attackerUnit, commandResult, command.isPreview);
			}
			perTargetResult.targetUnitFinalHealth = finalTarget.hp;
			perTargetResult.attackerUnitFinalHealth = attackerUnit.hp;

			var attackResultType = perTargetResult.attackDamageResult.attackResultType;
			// Evade and ArmorCharge both count as evade-or-block for the target, and ArmorCharge
			// also counts as armor shredded by the attacker.
			if (attackResultType == AttackResultType.Evade) {
				BattleCoreInjections.singletons.matchTrackEventService.HandleUnitEvadeOrBlock(finalTarget, command.isPreview);
			} else if (attackResultType == AttackResultType.ArmorCharge) {
				BattleCoreInjections.singletons.matchTrackEventService.HandleUnitEvadeOrBlock(finalTarget, command.isPreview);
				BattleCoreInjections.singletons.matchTrackEventService.HandleUnitShreadedArmor(attackerUnit, command.isPreview);
			}

			return perTargetResult;
		}

		private int GetNrOfAttacks(bool isCounterAttack) {
			// A counter always gets one attack, and a normal attack gets nrOfSalvos.
			return isCounterAttack ? 1 : nrOfSalvos;
		}

		/// <summary>
		/// Estimates total damage without applying it: the per-salvo finalDamage is doubled when
		/// charging, so 2 salvos of 3 give 12.
		/// </summary>
		public virtual TotalAttackDamageResult CalculateAttackDamage(UnitModel attackerUnit, UnitModel targetUnit, AttackComponentModel attackComponent, bool isCounterAttack, CombatCalculations combatCalculations) {
			TotalAttackDamageResult totalDamageResult = new TotalAttackDamageResult();

			var realAttacks = GetNrOfAttacks(isCounterAttack);
			for (int i = 0; i < realAttacks; i++) {
				AttackDamageResult attackResult = combatCalculations.CalculatePerAttackResult(attackerUnit, targetUnit, attackComponent, isCounterAttack);
				totalDamageResult.attackResult.Add(attackResult);
				if (attackerUnit.charging) {
					totalDamageResult.totalDamage += attackResult.finalDamage * 2;
				} else {
					totalDamageResult.totalDamage += attackResult.finalDamage;
				}
			}

			return totalDamageResult;
		}

		public bool AffectsUnitOfType (string unitType) {
			// Always false for this class.
			return false;
		}


		/// <summary>
		/// Adjusts a successful hit only: charging adds the component damage once more, and a
		/// counter then scales the total, so 6 + 4 = 10 becomes 5 at a 0.5 multiplier.
		/// </summary>
		public virtual void CalculatePerAttackDamage(AttackDamageResult attackResult, UnitModel attackingUnit, UnitModel targetUnit, AttackComponentModel attackComponent, bool isCounterAttack, CombatCalculations combatCalculations) {
			if (attackResult.attackResultType == AttackResultType.Success) {
				if (attackingUnit.charging) {
					attackResult.calcDamage += attackComponent.damage;
				}
				if (isCounterAttack) {
					attackResult.calcDamage *= attackComponent.counterAttackMultiplier;
				}
			}
		}

		/// <summary>
		/// Empty hook; the defence result is left unchanged.
		/// </summary>
		public void CalculateDefenceResultOnPerAttack(AttackDamageResult attackResult, UnitModel attackingUnit, UnitModel targetUnit, AttackComponentModel attackComponent, bool isCounterAttack, CombatCalculations combatCalculations) {
		}
	}
}
