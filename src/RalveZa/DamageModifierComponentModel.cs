/*
 * Adds a fixed amount to a unit's damage through IDamageModifierEffect. One constructor reads the
 * amount from a VO; the other builds the component at runtime with an explicit amount and
 * component type. Every instance asks its unit to remove it as a dynamic component in the new-turn
 * hook, so the bonus lasts until the next turn starts.
 */
using UnityEngine;

namespace RalveZa
{
	public class DamageModifierComponentModel : ComponentModel, ICommandComponentModel, IDamageModifierEffect, IEffectComponentModel
	{
		/// <summary>
		/// This initializer value is overwritten by both constructors.
		/// </summary>
		public int damageModifier = 20;

		public DamageModifierComponentModel(DamageModifierComponentVO vo) 
			: base (vo)
		{
			this.damageModifier = vo.damage_modifier;
		}

		public DamageModifierComponentModel(int damageModifier) 
		{
			this.damageModifier = damageModifier;
			// No VO is passed here, so the component type has to be set explicitly.
			this.componentType = ComponentType.DAMAGE_MODIFIER;
		}

		#region IDamageModifierEffect 		
		public int GetDamageModifier()
		{
			return damageModifier;
		}
		#endregion

		#region ICommandComponentModel required methods

		public ComponentResult OnPostAttack(AttackUnitPlayerCommand command, AttackUnitCommandResult attackResult)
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
			// Requires an attached unit; the null result means the removal itself is not reported.
			this.associatedUnit.RemoveDynamicComponent(this);
			return null;
		}
		
		public ComponentResult OnPostCreate(CreateUnitPlayerCommand command)
		{
			return null;
		}
		
		public ComponentResult OnPostLoad(LoadUnitPlayerCommand command)
		{
			return null;
		}
		
		public ComponentResult OnPostUnloadTarget(UnloadUnitPlayerCommand command)
		{
			return null;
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
	}
}
