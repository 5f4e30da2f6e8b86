/*
 * Turns a unit's armor charges into blocked hits and a damage bonus. When an attack reaches
 * CalculateDefenceResultOnPerAttack and a charge is left, its damage is zeroed and one charge is
 * spent. The exception is a hollowpoint attack against non-recharging armor, which becomes a plain
 * miss. OnPostNewTurn refills recharging armor for its owner, and GetDamageModifier grows with
 * each charge lost. The current charge counts persist through the JSON state strings, while the
 * maximum comes only from the VO.
 */
using System;
using System.Linq;
using Newtonsoft.Json;

namespace RalveZa
{
	/// <summary>
	/// Serialized state holds only the two counters, so the maximum and the flags must come from
	/// the VO when state is restored.
	/// </summary>
	public class ArmorComponentStateVO : ComponentStateVO
	{
		public int bonusCharges = 0;
		public int armorCharges = 0;
	}

	public class ArmorComponentModel : ComponentModel, ICombatComponentModel, IPerAttackComponentModel, ICommandComponentModel, ISaveLoadStateComponentModel, IDamageModifierEffect, IEffectComponentModel
	{
		public float combat_factor;

		public bool hasArmorChargeAbility;
		public int maxArmorCharges;
		public bool hasRecharge;

		public int bonusCharges;
		public int armorCharges;

		public int damageModifier;
		/// <summary>
		/// When true, GetDamageModifier scales damageModifier by the number of charges lost; when
		/// false it yields 0.
		/// </summary>
		public bool modifierPerArmorLost;

		public ArmorComponentModel(ArmorComponentVO vo)
			: base(vo)
		{
			combat_factor = vo.combat_factor;
			icon_id = vo.icon_id;
			armorCharges = vo.armor_charges;

			// The starting charge count is also the refill target for recharging armor; a VO with
			// zero charges leaves hasArmorChargeAbility false.
			maxArmorCharges = vo.armor_charges;
			hasArmorChargeAbility = armorCharges > 0;

			hasRecharge = vo.has_recharge;
			damageModifier = vo.damage_modifier;
			modifierPerArmorLost = vo.modifier_per_armor_lost;

			if (String.IsNullOrEmpty(this.visualId)) this.visualId = "default_armor_component";
		}

		public override void AttachToUnit(UnitModel unit)
		{
			base.AttachToUnit(unit);
			// The armor's combat factor becomes the unit's defense factor as soon as the armor is
			// attached.
			unit.defenseCombatFactor = combat_factor;
		}

		#region ISaveLoadStateComponentModel

		protected override ComponentStateVO GetState()
		{
			return new ArmorComponentStateVO() {
				armorCharges = armorCharges, 
				bonusCharges = bonusCharges
			};
		}

		public string GetStateString()
		{
			return JsonConvert.SerializeObject(GetState());
		}

		protected override void SetState(ComponentStateVO state)
		{
			// The cast throws if a state object of another component type is passed in.
			ArmorComponentStateVO typedState = (ArmorComponentStateVO) state;
			armorCharges = typedState.armorCharges;
			bonusCharges = typedState.bonusCharges;
		}

		public void SetStateString(string stateString)
		{
			SetState(JsonConvert.DeserializeObject<ArmorComponentStateVO>(stateString));
		}

		#endregion

		public ComponentResult GenerateResult()
		{
			return new ArmorUnitComponentResult()
				{
					armorCharges = this.armorCharges
				};
		}	

		#region IEffectComponentModel

		public bool AffectsUnitOfType(string unitType)
		{
			return false;
		}

		#endregion

		#region IPerAttackComponentModel required methods

		public void CalculatePerAttackDamage(AttackDamageResult attackResult, UnitModel attacker, UnitModel defender, AttackComponentModel attackComponent, bool isCounterAttack, CombatCalculations combatCalculations)
		{
		}

		public void CalculateDefenceResultOnPerAttack(AttackDamageResult attackResult, UnitModel attackingUnit, UnitModel targetUnit, AttackComponentModel attackComponent, bool isCounterAttack, CombatCalculations combatCalculations)
		{
			// An attack whose damage is already zero or less counts as a miss before any charge is
			// considered, so no charge is spent on it.
			if (attackComponent != null && attackResult.calcDamage <= 0) 
			{
				attackResult.attackResultType = AttackResultType.Miss;
				attackResult.calcDamage = 0;
				return;
			}


			if (armorCharges > 0)
			{
				// bonusCharges drops by one for each absorbed attack but is clamped at zero.
				bonusCharges = Math.Max(0, bonusCharges - 1);

				// A hollowpoint attack against non-recharging armor misses, and the charge is
				// kept.
				if (attackComponent != null && attackComponent.hollowpoint && !hasRecharge)
				{
					attackResult.attackResultType = AttackResultType.Miss;
					attackResult.calcDamage = 0;
				}
				else
				{
					// Example: with 2 charges, a 30-damage hit becomes Armor (or ArmorRecharging)
					// with damage 0, leaving 1 charge.
					attackResult.attackResultType = hasRecharge ? AttackResultType.ArmorRecharging: AttackResultType.Armor;
					armorCharges--;
					attackResult.calcDamage = 0;
				}
			}
		}

		#endregion

		#region ICommandComponentModel required methods

		public ComponentResult OnPostAttackPerTarget (UnitModel attackingUnit, UnitModel targetUnit, bool isCounterAttack, bool isPreview) 
		{
			return null;
		}

		public ComponentResult OnPostAttackOnTarget (UnitModel attackingUnit, UnitModel targetUnit, bool isCounterAttack, bool isPreview)
		{
			return GenerateResult();
		}
		public ComponentResult OnPostAttack(AttackUnitPlayerCommand command, AttackUnitCommandResult result)
		{
			return null;
		}

		public ComponentResult OnPostMovePreAttack(AttackUnitPlayerCommand command)
		{
			return null;
		}

		public ComponentResult OnPostMove(WaitUnitPlayerCommand command)
		{
			return null;
		}

		public ComponentResult OnPreEndTurn(EndTurnPlayerCommand command)
		{
			return null;
		}

		public ComponentResult OnPostNewTurn(StartNewTurnPlayerCommand command)
		{
			PlayerStateModel currentPlayer = BattleCoreInjections.singletons.match.state.currentPlayerState;
			PlayerStateModel unitOwner = associatedUnit.owner;
			// The refill happens only at the start of the owner's own turn, so charges spent
			// during the opponent's turn stay spent until then.
			if (hasRecharge && currentPlayer == unitOwner)
			{
				armorCharges = maxArmorCharges;
			}

			return GenerateResult();
		}
		
		public ComponentResult OnPostCreate(CreateUnitPlayerCommand command)
		{
			return GenerateResult();
		}
		
		public ComponentResult OnPostLoad(LoadUnitPlayerCommand command)
		{
			return null;
		}
		
		public ComponentResult OnPostUnloadTarget(UnloadUnitPlayerCommand command)
		{
			return GenerateResult();
		}

		public ComponentResult OnPostUnloadSource(UnloadUnitPlayerCommand command)
		{
			return null;
		}
		
		public ComponentResult OnDeath()
		{
			return null;
		}

		#endregion

		#region IDamageModifierEffect 
		
		public int GetDamageModifier()
		{
			// Example: max 3, current 1 and modifier 10 give (3 - 1) * 10 = 20; with the flag off
			// the result is 0.
			return modifierPerArmorLost ? (maxArmorCharges - armorCharges) * damageModifier : 0;
		}

		#endregion

	}
}
