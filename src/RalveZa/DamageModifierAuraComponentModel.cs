/*
 * Lets a unit project a flat damage modifier while its active flag is set. Being active goes
 * together with being registered with the aura service. Creation, unloading and restored active
 * state register the aura. Loading into a transport, the death of the attacking or targeted unit,
 * restored inactive state and detaching unregister it. Most command hooks answer with
 * GenerateResult, which bundles the flag, the longest range, the current tile and fresh modifier
 * results for every alive, unloaded unit of the owner that has a
 * DamageModifierHandlerComponentModel.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RalveZa
{
	public class DamageModifierAuraComponentResult : ComponentResult
	{
		public bool active;
		public int longestRange;
		public TileModel currentTile;
		/// <summary>
		/// Filled by GenerateResult with one entry for each owned unit that carries a damage
		/// modifier handler.
		/// </summary>
		public List<ComponentResultForUnit> unitsDamageModifierEffectResult = new List<ComponentResultForUnit>();
		
		public DamageModifierAuraComponentResult(bool active, int longestRange, TileModel currentTile)
		{
			this.active = active;
			this.longestRange = longestRange;
			this.currentTile = currentTile;
		}

		override public ComponentType componentType { get { return ComponentType.DAMAGE_MODIFIER_AURA; } }
	}

	public class DamageModifierAuraComponentStateVO : ComponentStateVO
	{
		/// <summary>
		/// Only the active flag is persisted; the modifier and the ranges come from the VO.
		/// </summary>
		public bool active = false;
	}

	public class DamageModifierAuraComponentModel : ComponentModel, ICommandComponentModel, IAuraGenerator, IDamageModifierEffect, IPerAttackComponentModel, ISaveLoadStateComponentModel, IEffectComponentModel
	{
		public int damageModifier;
		/// <summary>
		/// The distances the aura covers, taken from the VO; GetLongestRange reads its largest
		/// entry.
		/// </summary>
		public List<int> range;
		public bool active;
		
		public DamageModifierAuraComponentModel(DamageModifierAuraComponentVO vo)
			: base(vo)
		{
			this.damageModifier = vo.damage_modifier;
			this.range = vo.range;
			
			if (String.IsNullOrEmpty(this.visualId)) this.visualId = "damage_modifier_aura_component";
		}

		#region ComponentModel 

		public override void PreCreatedUnitSetup()
		{
			// Registration is skipped when no aura service instance exists, which leaves the aura
			// inactive.
			if (AuraService.Instance != null)
			{
				this.active = true;
				AuraService.Instance.RegistrateAuraGenerator(this);
			}
		}

		public override void DetachFromUnit()
		{
			base.DetachFromUnit();

			// Only an active aura is registered, so an inactive one is not unregistered a second
			// time.
			if (active && AuraService.Instance != null)
			{
				AuraService.Instance.UnRegistrateAuraGenerator(this);
			}
		}

		#endregion

		#region ISaveLoadStateComponentModel
		
		protected override ComponentStateVO GetState()
		{
			return new DamageModifierAuraComponentStateVO() { active = this.active };
		}

		public string GetStateString()
		{
			return JsonConvert.SerializeObject(GetState());
		}

		override protected void SetState(ComponentStateVO state)
		{
			DamageModifierAuraComponentStateVO typedState = (DamageModifierAuraComponentStateVO) state;
			
			// Restoring state also restores registration: an active flag re-registers the aura and
			// an inactive one unregisters it, so AuraService.Instance must exist whenever state is
			// loaded.
			this.active = typedState.active;

			// Restore activities
			if (active)
			{
				AuraService.Instance.RegistrateAuraGenerator(this);
			}
			else
			{
				AuraService.Instance.UnRegistrateAuraGenerator(this);
			}
		}

		public void SetStateString(string stateString)
		{
			SetState(JsonConvert.DeserializeObject<DamageModifierAuraComponentStateVO>(stateString));
		}

		#endregion

		#region Component sync required methods

		public override ComponentResult OnSync()
		{
			return GenerateResult();
		}

		#endregion

		#region ICommandComponentModel required methods
		
		public ComponentResult OnPostAttackPerTarget(UnitModel attackingUnit, UnitModel targetUnit, bool isCounterAttack, bool isPreview) 
		{
			// When the attacking unit has died, the aura switches off, leaves the service and
			// reports the change in a result; otherwise nothing is reported.
			if (active && !attackingUnit.isAlive) 
			{
				active = false;
				BattleCoreInjections.singletons.auraService.UnRegistrateAuraGenerator(this);

				return GenerateResult();
			}
			
			return null;
		}
		
		public ComponentResult OnPostAttackOnTarget (UnitModel attackingUnit, UnitModel targetUnit, bool isCounterAttack, bool isPreview)
		{
			if (active && !targetUnit.isAlive) 
			{
				active = false;
				BattleCoreInjections.singletons.auraService.UnRegistrateAuraGenerator(this);

				return GenerateResult();
			}
			
			return null;
		}		

		public ComponentResult OnPostAttack(AttackUnitPlayerCommand command, AttackUnitCommandResult attackResult)
		{
			return GenerateResult();
		}

		public ComponentResult OnPostMovePreAttack(AttackUnitPlayerCommand command)
		{
			return new DamageModifierAuraComponentResult(active, GetLongestRange(), GetCurrentTile()) {
				unitsDamageModifierEffectResult = GetUnitsDamageModifierEffectResult()
			};
		}

		public ComponentResult OnPostMove(WaitUnitPlayerCommand command)
		{
			return GenerateResult();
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
			active = true;
			AuraService.Instance.RegistrateAuraGenerator(this);
			return GenerateResult();
		}
		
		public ComponentResult OnPostLoad(LoadUnitPlayerCommand command)
		{
			// A unit loaded into a transport stops projecting its aura until one of the unload
			// hooks switches it back on.
			active = false;
			command.auraService.UnRegistrateAuraGenerator(this);
			return GenerateResult();
		}
		
		public ComponentResult OnPostUnloadTarget(UnloadUnitPlayerCommand command)
		{
			active = true;
			command.auraService.RegistrateAuraGenerator(this);
			return GenerateResult();
		}
		
		public ComponentResult OnPostUnloadSource(UnloadUnitPlayerCommand command)
		{
			active = true;
			command.auraService.RegistrateAuraGenerator(this);
			return GenerateResult();
		}
		
		public ComponentResult OnDeath()
		{
			return null;
		}
		
		#endregion

		#region IAuraGenerator required methods

		public DamageModifierAuraComponentResult GenerateResult()
		{
			return new DamageModifierAuraComponentResult(active, GetLongestRange(), GetCurrentTile()) {
				unitsDamageModifierEffectResult = GetUnitsDamageModifierEffectResult()
			};
		}

		public int GetDamageModifier()
		{
			// An inactive aura contributes 0, even to callers that still hold a reference to it.
			return this.active ? this.damageModifier : 0;
		}
		
		public List<int> GetRange() 
		{
			return range;
		}

		public int GetLongestRange()
		{
			// The search starts at 0, so an empty list, or one with no positive values, yields 0;
			// for ranges 1, 3, 2 the result is 3.
			int longestRange = 0;
			foreach (int r in range)
			{
				if (r > longestRange)
				{
					longestRange = r;
				}
			}
			
			return longestRange;
		}

		public TileModel GetCurrentTile()
		{
			return this.associatedUnit != null ? this.associatedUnit.currentTile : null;
		}

		public PlayerStateModel GetOwner()
		{
			return this.associatedUnit != null ? this.associatedUnit.owner : null;
		}

		/// <summary>
		/// Requires an attached unit that has an owner; units sitting inside transports are
		/// skipped.
		/// </summary>
		private List<ComponentResultForUnit> GetUnitsDamageModifierEffectResult()
		{
			List<ComponentResultForUnit> unitsResult = new List<ComponentResultForUnit>();

			foreach(UnitModel unit in associatedUnit.owner.GetAliveUnits())
			{
				if (unit.isLoadedIntoUnit) continue;

				DamageModifierHandlerComponentModel damageModifierHandlerModel = unit.GetComponent<DamageModifierHandlerComponentModel>();
				
				if (damageModifierHandlerModel != null)
				{
					// Each handler recomputes its modifier here, so the results reflect the auras'
					// state at the moment of the call.
					unitsResult.Add(new ComponentResultForUnit(unit, damageModifierHandlerModel.GetDamageModifierEffectResult()));
				}
			}
			
			return unitsResult;
		}

		#endregion
	}
}
