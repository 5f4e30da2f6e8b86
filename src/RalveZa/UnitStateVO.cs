/*
 * Runtime snapshot of a unit: identity, skin, position, owner, hit points, defense combat factor,
 * veterancy, flags, moves left, carried units and state strings for each component.
 * ComponateStateForType pairs a component type id with that component's state, held as a string.
 */
using System.Collections.Generic;
using RalveZa;
using UnityEngine;

namespace RalveZa
{
    public class ComponateStateForType
    {
        public string componentTypeId;
        public string componentState;

        public ComponateStateForType(string componentTypeId, string componentState)
        {
            this.componentTypeId = componentTypeId;
            this.componentState = componentState;
        }
    }
    
	public class UnitStateVO
	{
        public int uid;
        
        public string id;
        
        public string skin;
        
        public int x;
        
        public int y;
        
        public int owner;
        
        public int hp;
        
        public float defenseCombatFactor;
        
        public int veterancy;

        public bool isSpecialMode;

        public bool isVip;

        /// <summary>
        /// States of the units carried by this one, each a full UnitStateVO, so the snapshot can
        /// nest.
        /// </summary>
        public List<UnitStateVO> loadedUnits;

        public int movesLeft;

        public List<ComponateStateForType> componentStateForType;

        public bool preCreateUnit;

		/// <summary>
		/// Both lists start empty, so a state built with this constructor has no null collections.
		/// </summary>
		public UnitStateVO() {
            loadedUnits = new List<UnitStateVO>();
			componentStateForType = new List<ComponateStateForType>();
		}
	}
}
