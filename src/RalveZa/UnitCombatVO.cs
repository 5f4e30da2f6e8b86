/*
 * Pairs a unit name with a base combat damage, stored from the constructor's combat argument.
 */
using UnityEngine;

namespace RalveZa
{
	public class UnitCombatVO
	{
		public string unit;
		public int baseCombatDamage;
		
		public UnitCombatVO (string unit, int combat)
		{
			this.unit = unit;
			this.baseCombatDamage = combat;
		}
		
	}
}
