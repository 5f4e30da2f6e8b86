using System.Collections.Generic;

namespace RalveZa
{
	/// <summary>
	/// Handles the Health, Damage, Armor and On Death functionality for Attack command results
	/// </summary>
	public class AffectedTarget : DamageAffectedTarget
	{
		// The attacker "only" gets hit if they are not the AoeAttack
		public int attackerUnitInitialHealth;
		/// <summary>
		/// Attacker health around any hit back. attackerDestroyed is set if that hit destroyed it.
		/// </summary>
		public int attackerUnitFinalHealth;
		public DestroyUnitPlayerHelperCommandResult attackerDestroyed;

		public UnitModel originalTargetUnit;
		public List<ComponentResult> attackerComponentResults = new List<ComponentResult>();
	}
}
