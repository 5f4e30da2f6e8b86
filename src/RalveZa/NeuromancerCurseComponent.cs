/*
 * Deals a fixed amount of damage to its unit after each wait move; every other command hook does
 * nothing and reports no result.
 */
namespace RalveZa
{
	public class NeuromancerCurseComponent: ComponentModel, ICommandComponentModel
	{
		protected int damageOnDeath;

		/// <summary>
		/// Built at runtime from the damage amount alone; nothing is read from a VO.
		/// </summary>
		public NeuromancerCurseComponent(int damage)
		{
			this.damageOnDeath = damage;
		}
		
		#region ICommandComponentModel required methods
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
			// Damage lands on every wait move, and the null return means the damage is not
			// reported as a component result.
			this.associatedUnit.ApplyDamage(this.damageOnDeath);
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
		#endregion
	}
}
