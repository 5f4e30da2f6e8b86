/*
 * Hooks this unit's attacks so that every target it hits in a non-preview attack gets a new curse
 * component attached. The curse damage is the unit's attack damage times a configured fraction.
 * All other command hooks do nothing and return null, and state is saved and restored as JSON.
 */
using UnityEngine;

namespace RalveZa
{
	/// <summary>
	/// Curses each target hit by this unit's attack with damage scaled from its own attack damage.
	/// </summary>
	public class NeurospecialComponentModel : ComponentModel, ICommandComponentModel, RalveZa.ISaveLoadStateComponentModel
	{
		public float explodeDamagePct = 1;
		
		public NeurospecialComponentModel(NeurospecialComponentVO vo) : base(vo)
		{
			// Stored as a fraction of the attack damage, e.g. a configured 150 becomes 1.5.
			this.explodeDamagePct = vo.explode_damage_pct / 100f;
		}

		public string GetStateString()
		{
			return Newtonsoft.Json.JsonConvert.SerializeObject(GetState());
		}

		public void SetStateString(string stateString)
		{
			// State is read in the frenzy state shape.
			this.SetState(Newtonsoft.Json.JsonConvert.DeserializeObject<FrenzyComponentStateVO>(stateString));
		}
		
		public ComponentResult OnPostAttack(AttackUnitPlayerCommand command, AttackUnitCommandResult result)
		{
			//Preview does not need to commit any change to model, therefore all operations will be skipped
			if (command.isPreview)
			{
				return null;
			}
			
			foreach (var attackUnitCommandPerAttackResult in result.attackUnitCommandPerAttackResult)
			{
				// Skips per-attack entries whose attacker is some other unit, so only hits made by
				// this command's unit are cursed.
				if (result.unit != attackUnitCommandPerAttackResult.attackerUnit)
				{
					continue;
				}
			
				var affectedTargets = attackUnitCommandPerAttackResult.affectedTargets;
				foreach (var affectedTarget in affectedTargets)
				{
					// Each target gets its own new component. With attack damage 7 and fraction
					// 1.5 the product 10.5 goes through Mathf.RoundToInt, which rounds halves to
					// even, giving 10.
					NeuromancerCurseComponent dynamicComponent =
						new NeuromancerCurseComponent(
							Mathf.RoundToInt(associatedUnit.attackComponent.damage * explodeDamagePct));
					affectedTarget.targetUnit.AddDynamicComponent(dynamicComponent);
				}
			}
			// Curses are attached to the targets directly, so nothing is added to the attack
			// result.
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
	}
}
