/*
 * Pairs a unit name with a float multiple; the constructor's combat argument is stored as
 * multiple.
 */
using UnityEngine;

namespace RalveZa
{
	public class UnitCombatRelationshipVO
	{
		public string unit;
		public float multiple;
	
		public UnitCombatRelationshipVO (string unit, float combat)
		{
			this.unit = unit;
			this.multiple = combat;
		}
		
	}
}
