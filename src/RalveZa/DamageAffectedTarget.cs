using System.Collections.Generic;

namespace RalveZa
{
	/// <summary>
	/// Contains the important results for something damaging in combat
	/// </summary>
	public class DamageAffectedTarget : BaseAffectedTarget
	{
		/// <summary>
		/// Health before and after this hit. targetDestroyed is set for a destroyed target.
		/// </summary>
		public int targetUnitInitialHealth;
		public int targetUnitFinalHealth;
		public AttackDamageResult attackDamageResult;
		public DestroyUnitPlayerHelperCommandResult targetDestroyed;
		public List<ComponentResult> targetComponentResults = new List<ComponentResult>();
	}
}
