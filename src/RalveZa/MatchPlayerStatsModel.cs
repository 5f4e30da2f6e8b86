/*
 * Holds one player's running match statistics, loaded from a stats VO, updated by the increment
 * methods during play and written back through ToVO with the same seven fields.
 */
namespace RalveZa
{
	public class MatchPlayerStatsModel
	{
		public MatchPlayerStatsModel (MatchPlayerStatsVO vo)
		{
			this.totalDamage = vo.totalDamage;
			this.highestDamageDealt = vo.highestDamageDealt;
			this.unitsConstructed = vo.unitsConstructed;
			this.fundsSpent = vo.fundsSpent;
			this.fundsLooted = vo.fundsLooted;
			this.buildingsOwned = vo.buildingsOwned;
			this.buildingsCaptured = vo.buildingsCaptured;
		}

		public int totalDamage { get; private set; }
		public int highestDamageDealt { get; private set; }
		public int unitsConstructed { get; private set; }
		public int fundsSpent { get; private set; }
		public int fundsLooted { get; private set; }
		public int buildingsOwned { get; private set; }
		public int buildingsCaptured { get; private set; }

		public MatchPlayerStatsVO ToVO()
		{
			return new MatchPlayerStatsVO
			{
				totalDamage = this.totalDamage,
				highestDamageDealt = this.highestDamageDealt,
				unitsConstructed = this.unitsConstructed,
				fundsSpent = this.fundsSpent,
				fundsLooted = this.fundsLooted,
				buildingsOwned = this.buildingsOwned,
				buildingsCaptured = this.buildingsCaptured
			};
		}

		public void AddDamage (int damageToAdd)
		{
			// Example: damages of 30, 50 and 20 give a total of 100 and a highest single hit of
			// 50.
			this.totalDamage += damageToAdd;

			if (damageToAdd > this.highestDamageDealt)
			{
				this.highestDamageDealt = damageToAdd;
			}
		}

		public void UnitConstructed ()
		{
			this.unitsConstructed += 1;
		}

		/// <summary>
		/// Reverses one UnitConstructed call; nothing stops the count going below zero.
		/// </summary>
		public void UndoUnitCostruction ()
		{
			this.unitsConstructed -= 1;
		}

		public void FundsSpent (int newFundsSpent)
		{
			this.fundsSpent += newFundsSpent;
		}

		public void Looted (int lootAmount)
		{
			this.fundsLooted += lootAmount;
		}

		/// <summary>
		/// Overwrites rather than adds; no method here changes buildingsCaptured, which only passes
		/// from the VO to ToVO.
		/// </summary>
		public void InitBuildingsOwned (int numBuildings)
		{
			this.buildingsOwned = numBuildings;
		}
	}
}
