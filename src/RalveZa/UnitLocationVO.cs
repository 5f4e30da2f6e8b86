/*
 * Places a unit on the map. It extends LocationVO with a skin, a level and an optional hit-point
 * override, can be built from a terrain location, and converts to a TerrainStateVO.
 */
using System;
using System.ComponentModel;

namespace RalveZa
{
    public class UnitLocationVO : LocationVO
    {
        /// <summary>
        /// Sentinel for "no override"; override_hp holds it until the data supplies a real value.
        /// </summary>
        public const int OVERRIDE_HP_NOT_USED = -9999;

        public string skin;

        public int level;

        /// <summary>
        /// DefaultValue only tells serializers that read it what the default is; the field
        /// initializer is what sets the value.
        /// </summary>
        [DefaultValue(OVERRIDE_HP_NOT_USED)]
        public int override_hp = OVERRIDE_HP_NOT_USED;


        public UnitLocationVO()
        {
        }

        public UnitLocationVO(TerrainLocationVO terrainLocation, int uid)
        {
            // Takes uid from the argument and id, position and owner from the terrain location;
            // level becomes -1 and skin stays null.
            this.uid = uid;
            id = terrainLocation.id;
            x = terrainLocation.x;
            y = terrainLocation.y;
            owner = terrainLocation.owner;
            level = -1;
        }

        public override string ToString()
        {
            return String.Format("[UnitLocationVO id={0}, uid={1}, owner={2}, x={3}, y={4}]", id, uid, owner, x, y);
        }

        public TerrainStateVO ToStateVO()
        {
            TerrainStateVO terrainState = new TerrainStateVO();
            terrainState.id = id;
            terrainState.x = x;
            terrainState.y = y;
            terrainState.owner = owner;
            // Unlike TerrainLocationVO.ToStateVO, this copies uid; skin, level and override_hp are
            // not carried over.
            terrainState.uid = uid;
            return terrainState;
        }
    }
}
