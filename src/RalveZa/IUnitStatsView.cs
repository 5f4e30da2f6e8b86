/*
 * Defines a unit stats view exposing settable health, strength, movement, point value, deploy cost
 * and loot value displays.
 */
using UnityEngine;

namespace RalveZa
{
	public interface IUnitStatsView
	{
		IStatsSettable healthStat { get; }
		IStatsSettable strengthStat { get; }
		IStatsSettable movementStat { get; }
		IStatsSettable pointValueStat { get; }
		IStatsSettable deployCost { get; }
		IStatsSettable lootValue { get; }
	}
}
