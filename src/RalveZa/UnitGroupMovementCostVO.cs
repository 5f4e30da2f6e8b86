/*
 * Movement cost for a unit group name; TileModel keeps these in its fastMoveCostLookup dictionary.
 */
using System;
using UnityEngine;
using RalveZa;

namespace RalveZa
{
	public class UnitGroupMovementCostVO
	{
        public string unitGroup;
		public int movementCost;

		public UnitGroupMovementCostVO(String unitGroup, int movementCost)
		{
			this.unitGroup = unitGroup;
			this.movementCost = movementCost;
		}
		
	}
}
