/*
 * Enumerates ally and enemy unit, building and presence properties for heat maps.
 */
namespace RalveZa
{
    public enum PlayboardHeatMapProperty
	{
		AllyUnits,
		AllyBuildings,
		AllyPresence,
		EnemyUnits,
		EnemyBuildings,
		EnemyPresence
	}
}
