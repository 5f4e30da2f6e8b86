/*
 * Centers the match camera on the middle of the current map by converting half its width and
 * height into a world position.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[ TriggerActionAttribute ( "RecenterCamera", "Recenter camera", "Camera", "Recenters camera.", "    Re-centers camera." ) ]
	public class RecenterCameraAction : TriggerAction
	{
		public RecenterCameraAction() :
			base() { }
		
		[ Inject ] public ICurrentMatchService currentMatchService { get; set; }
		
		[ Inject ] public IMatchCameraService matchCameraService { get; set; }
		
		[ Inject ] public IMatchGridService gridService { get; set; }
		
		public override IEnumerator Execute()
		{
			MapModel map = currentMatchService.currentMatch.map;
			// For a 10 by 8 map this asks for grid point (5, 4); odd sizes give half-tile values
			// such as 4.5.
			Vector3 center = gridService.TileToWorld ( map.width * 0.5f, map.height * 0.5f );
			matchCameraService.CenterOnto( center );
			yield break;
		}
	}
}
