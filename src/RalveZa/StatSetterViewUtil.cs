/*
 * Pushes a unit's stats into an optional set of stat widgets. SetMaxValues sets each widget's
 * ceiling from the global maxima, and SetUpdatedValues sets its current value. Every widget is
 * null-checked, so a view may supply any subset of the six stats and the missing ones are skipped.
 */
namespace RalveZa {
	public static class StatSetterViewUtil
	{
		public static void SetMaxValues( UnitMaxStatsGlobal maxStats, IUnitStatsView maxStatsView )
		{
			if( maxStatsView.healthStat != null )
			{
				maxStatsView.healthStat.SetMaximum( maxStats.health );
			}
			
			if( maxStatsView.strengthStat != null )
			{
				maxStatsView.strengthStat.SetMaximum( maxStats.strength );
			}
			
			if( maxStatsView.movementStat != null )
			{
				maxStatsView.movementStat.SetMaximum( maxStats.movePoints );
			}

			if( maxStatsView.pointValueStat != null )
			{
				maxStatsView.pointValueStat.SetMaximum( maxStats.pointValue );	
			}
			
			if( maxStatsView.deployCost != null )
			{
				maxStatsView.deployCost.SetMaximum( maxStats.deployCost );
			}
			
			if( maxStatsView.lootValue != null )
			{
				maxStatsView.lootValue.SetMaximum( maxStats.lootValue );
			}
		}
		
		/// <summary>
		/// Strength and loot take the attackValue and lootValue arguments, while the other four
		/// stats are read from the unit.
		/// </summary>
		public static void SetUpdatedValues( UnitModel unit, int attackValue, int lootValue, IUnitStatsView maxStatsView )
		{
			if( maxStatsView.healthStat != null )
			{
				maxStatsView.healthStat.UpdateValues( unit.hp );
			}
			
			if( maxStatsView.strengthStat != null )
			{
				maxStatsView.strengthStat.UpdateValues( attackValue );
			}
			
			if( maxStatsView.movementStat != null )
			{
				maxStatsView.movementStat.UpdateValues( unit.movePoints );
			}
			
			if( maxStatsView.pointValueStat != null )
			{
				maxStatsView.pointValueStat.UpdateValues( unit.pointValue );	
			}
			
			if( maxStatsView.deployCost != null )
			{
				maxStatsView.deployCost.UpdateValues( unit.deployCost );
			}
			
			if( maxStatsView.lootValue != null )
			{
				maxStatsView.lootValue.UpdateValues( lootValue );
			}
		}
	}
}
