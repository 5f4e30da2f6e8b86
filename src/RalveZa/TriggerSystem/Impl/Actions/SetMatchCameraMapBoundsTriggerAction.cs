/*
 * Builds a Bounds box from a center point and two integer sizes and hands it to the match camera
 * service as the map area.
 */
using System.Collections;
using UnityEngine;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    /// <summary>
    /// Sets match camera map bounds.
    /// </summary>
    [TriggerAction("SetMatchCameraMapBounds", "Set match camera map bounds.", "Camera", "Set match camera map bounds.", "    Set match camera map bounds [map center ({0}) map width ({1}) map height ({2})].")]
    public class SetMatchCameraMapBoundsTriggerAction : TriggerAction
    {
        [Inject]
        public IMatchCameraService matchCameraService { get; set; }

        [TriggerParam(0, "mapCenter")]
        private Vector3 mapCenter {
            get { return GetParamValue<Vector3>(0); }
        }
        
        [TriggerParam(1, "mapWidth")]
        private int mapWidth {
            get { return GetParamValue<int>(1); }
        }
        
        [TriggerParam(2, "mapHeight")]
        private int mapHeight {
            get { return GetParamValue<int>(2); }
        }

		public override IEnumerator Execute()
        {
            // Width runs along x and height along z, with a fixed 0.2 thickness in y. For example,
            // center (0,0,0), width 10 and height 6 give x from -5 to 5, z from -3 to 3 and y from
            // -0.1 to 0.1.
            matchCameraService.SetMapBounds(new Bounds(mapCenter, new Vector3(mapWidth, 0.2f, mapHeight)));
            // Yields once more before finishing instead of ending immediately.
            yield return null;
        }
    }
}
