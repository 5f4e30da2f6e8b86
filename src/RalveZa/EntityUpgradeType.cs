/*
 * Kinds of upgradable entity: unit, building, Senso, or super power.
 */
namespace RalveZa
{
public enum EntityUpgradeType
{
		Unit,
		Building,
		Senso,
		SuperPower,
}
}
