/*
 * Terrain placement on the map with asset names, rotations and a playable flag; it can be
 * converted to a TerrainStateVO for runtime state.
 */
using System;
using System.Collections.Generic;

namespace RalveZa
{
    public class TerrainLocationVO : LocationVO
    {
        public List<string> assets;

        public List<float> rotations;

        public bool isPlayable;
        
        public TerrainStateVO ToStateVO() {
            // Copies only id, position and owner. The state's uid, capture HP and missile ammo
            // stay 0, and its building state stays null.
            TerrainStateVO terrainState = new TerrainStateVO ();
            terrainState.id = id;
            terrainState.x = x;
            terrainState.y = y;
            terrainState.owner = owner;
            return terrainState;
        }

        public override string ToString()
        {
            return String.Format("[TerrainLocationVO id={0}, owner={1}, x={2}, y={3}]", id, owner, x, y);
        }
    }
}
