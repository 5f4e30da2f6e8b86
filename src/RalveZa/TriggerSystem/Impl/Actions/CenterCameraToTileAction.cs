/*
 * Centres the match camera on a tile given as a trigger parameter, with the grid service turning
 * the tile's grid position into a world point for the camera service.
 */
using System.Collections;
using RalveZa.Utils;
using UnityEngine;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("CenterCameraToTile", "Center camera", "Camera", "Center camera.", "    Center camera at tile: ({0}).")]
    public class CenterCameraToTileAction : TriggerAction
    {
        [TriggerParam(0, "Tile")]
        private TileModel tileModel
        {
            get { return GetParamValue<TileModel>(0); }
        }
        
        [Inject]
        public IMatchCameraService matchCameraService {get;set;}
        [Inject]
        public IMatchGridService gridService {get;set;}
        
        /// <summary>
        /// Tile grid coordinates are converted to world space before centering; a null tile
        /// parameter throws here.
        /// </summary>
        public override IEnumerator Execute()
        {
            // Only position.x and position.y go to TileToWorld, so the world point comes from the
            // tile's grid coordinates alone.
            matchCameraService.CenterOnto(gridService.TileToWorld(tileModel.position.x, tileModel.position.y));    
            
            yield break;
        }
    }
}
