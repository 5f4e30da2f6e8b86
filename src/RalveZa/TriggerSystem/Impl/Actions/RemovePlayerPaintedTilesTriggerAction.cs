/*
 * Removes from a player's painted-tile list every tile that a given tile collection reports as
 * containing, as one trigger step that finishes within a single call.
 */
namespace RalveZa.TriggerSystem.Impl.Actions
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using RalveZa.TriggerSystem.Bridge;
    using UnityEngine;
    using Logger = RalveZa.Logger;
    
    [TriggerAction("RemovePaintedTiles", "Remove painted tiles to player", "Player", "Removes and stores painted tiles to given player.", "    Remove ({0}) from ({1})")]
    public class RemovePlayerPaintedTilesTriggerAction : TriggerAction
    {
        [TriggerParam(0, "Tiles")] private TileModelCollection tiles { get { return GetParamValue<TileModelCollection>(0); } }
        [TriggerParam(1, "Player")] private PlayerStateModel player { get { return GetParamValue<PlayerStateModel>(1); } }
        
        public override IEnumerator Execute()
        {
            // RemoveAll calls ContainsTile once for each painted tile and drops every tile for
            // which it returns true; tiles not in the collection keep their order.
            player.paintedTiles.RemoveAll(tiles.ContainsTile);
            yield break;
        }
    }
}
