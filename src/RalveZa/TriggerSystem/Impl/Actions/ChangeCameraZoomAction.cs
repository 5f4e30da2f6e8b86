/*
 * Zooms the match camera to the level in parameter 0 and completes in the same frame. First it
 * writes the zoom in use at that moment into the shared data bank under "PREV_CAMERA_ZOOM".
 */
using System.Collections;
using RalveZa.Utils;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("ChangeCameraZoom", "Change zoom", "Camera", "Changes camera zoom",
        "    Set the zoom level of the camera at ({0})")]
    public class ChangeCameraZoomAction : TriggerAction
    {
        [TriggerParam(0, "Zoom")]
        private float zoomLevel
        {
            get { return GetParamValue<float>(0); }
        }
        
        [Inject]
        public IMatchCameraService matchCameraService {get;set;}

        /// <summary>
        /// This property can only be set; it is a thin wrapper that writes straight to the data
        /// bank.
        /// </summary>
        private float prevCameraZoom
        {
            set { dataBank.SetValue("PREV_CAMERA_ZOOM", value, false); }
        }

        public override IEnumerator Execute()
        {
            var newCameraZoom = zoomLevel;
            // This must be read before ZoomTo. Read afterwards, the stored value would be the new
            // zoom rather than the previous one.
            prevCameraZoom = matchCameraService.GetZoom();
            matchCameraService.ZoomTo(newCameraZoom);    
            
            yield break;
        }
    }
}
