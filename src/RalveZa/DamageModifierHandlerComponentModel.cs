/*
 * Sums every damage modifier that applies to a unit and adds the total to its hits.
 * UpdateDamageModifier collects the unit's own IDamageModifierEffect components and the active
 * auras that the aura service reports for the unit's tile and owner. CalculatePerAttackDamage and
 * GetDamageModifierEffectResult both call it before reading the total. OnSync and most command
 * hooks return the fresh total as a DamageModifierEffectResult.
 */
using UnityEngine;
using System;

namespace RalveZa
{
	public class DamageModifierEffectResult :ComponentResult
	{
		public float damageModifier;
		
		public DamageModifierEffectResult() 
		{
		}

		override public ComponentType componentType { get { return ComponentType.DAMAGE_MODIFIER_HANDLER; } }
	}

	public class DamageModifierHandlerComponentModel : ComponentModel, ICombatComponentModel, ICommandComponentModel
	{
		/// <summary>
		/// Holds the total from the last UpdateDamageModifier call.
		/// </summary>
		private int damageModifier;
		
		public DamageModifierHandlerComponentModel(DamageModifierHandlerComponentVO vo) 
			: base(vo)
		{
			if (String.IsNullOrEmpty(this.visualId)) this.visualId = "default_damage_modifier_component";
		}

		public override ComponentResult OnSync()
		{
			return GetDamageModifierEffectResult();
		}

		public bool AffectsUnitOfType(string unitType)
		{
			return false;
		}
		
		public virtual void CalculatePerAttackDamage(AttackDamageResult attackResult, UnitModel attackingUnit, UnitModel targetUnit, AttackComponentModel attackComponent, bool isCounterAttack, CombatCalculations combatCalculations)
		{
			// Only hits gain the bonus; misses and armor-absorbed attacks keep their damage
			// unchanged.
			if(attackResult.attackResultType == AttackResultType.Hit)
			{
				UpdateDamageModifier();
				attackResult.calcDamage += this.damageModifier;
			}
		}
		
		public void CalculateDefenceResultOnPerAttack(AttackDamageResult attackResult, UnitModel attackingUnit, UnitModel targetUnit, AttackComponentModel attackComponent, bool isCounterAttack, CombatCalculations combatCalculations)
		{
		}

		#region ICommandComponentModel required methods

		public ComponentResult OnPostAttack(AttackUnitPlayerCommand command, AttackUnitCommandResult result)
		{
			return GetDamageModifierEffectResult();
		}

		public ComponentResult OnPostMovePreAttack(AttackUnitPlayerCommand command)
		{
			return GetDamageModifierEffectResult();
		}

		public ComponentResult OnPostMove(WaitUnitPlayerCommand command)
		{
			return GetDamageModifierEffectResult();
		}

		public ComponentResult OnPreEndTurn(EndTurnPlayerCommand command)
		{
			return null;
		}

		public ComponentResult OnPostNewTurn(StartNewTurnPlayerCommand command)
		{
			return GetDamageModifierEffectResult();
		}
		
		public ComponentResult OnPostCreate(CreateUnitPlayerCommand command)
		{
			return GetDamageModifierEffectResult();
		}
		
		public ComponentResult OnPostLoad(LoadUnitPlayerCommand command)
		{
			return null;
		}
		
		public ComponentResult OnPostUnloadTarget(UnloadUnitPlayerCommand command)
		{
			return GetDamageModifierEffectResult();
		}


		public ComponentResult OnPostUnloadSource(UnloadUnitPlayerCommand command)
		{
			return GetDamageModifierEffectResult();
		}
		
		public ComponentResult OnDeath()
		{
			return null;
		}

		private void UpdateDamageModifier()
		{
			// The total is reset first so that repeated calls recompute it rather than accumulate.
			this.damageModifier = 0;

			foreach(IEffectComponentModel componentModel in associatedUnit.GetEffectComponents())
			{
				// Aura generators are skipped here and are counted only through the aura service
				// query below.
				if (componentModel is IDamageModifierEffect && !(componentModel as ComponentModel is IAuraGenerator))
				{
					this.damageModifier += (componentModel as IDamageModifierEffect).GetDamageModifier();
				}
			}

			// Units without a tile, such as units loaded into a transport, or without an owner
			// receive no aura bonus.
			if (associatedUnit.currentTile != null && associatedUnit.owner != null)
			{
				foreach (IAuraGenerator aura in AuraService.Instance.GetAuraGeneratorsActiveAtPosForOwner(associatedUnit.currentTile, associatedUnit.owner))
				{
					if (aura is IDamageModifierEffect)
					{
						// Example: an armor bonus of 20 plus an aura of 10 gives 30, so a
						// 50-damage hit becomes 80.
						this.damageModifier += (aura as IDamageModifierEffect).GetDamageModifier();
					}
				}
			}
		}

		public ComponentResult GetDamageModifierEffectResult()
		{
			UpdateDamageModifier();

			// The int total is stored in the result's float field.
			return new DamageModifierEffectResult() 
				{ 
					damageModifier = this.damageModifier
				};
		}

		#endregion
	}
}
