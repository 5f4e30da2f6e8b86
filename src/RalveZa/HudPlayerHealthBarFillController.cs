/*
 * Moves one edge of a bar fill every frame, even in the editor, to interpolate between two fill
 * levels. The anchor written is 1 − fill, lerped by progress: startFill 0.8, targetFill 0.5 and
 * progress 0.5 give lerp(0.2, 0.5, 0.5) = 0.35. The mirrored flag selects the right anchor instead
 * of the left.
 */
using UnityEngine;

namespace RalveZa
{
    [ExecuteInEditMode]
    public class HudPlayerHealthBarFillController : MonoBehaviour
    {
        public UIWidget targetWidget;

        public bool mirrored = false;

        [Range(0, 1)]
        public float startFill = 1f;

        [Range(0, 1)]
        public float targetFill = 1f;

        [Range(0, 1)]
        public float progress = 1f;

        private void Update()
        {
            if (mirrored)
            {
                targetWidget.rightAnchor.relative = Mathf.Lerp(1f - startFill, 1f - targetFill, progress);
            }
            else
            {
                targetWidget.leftAnchor.relative = Mathf.Lerp(1f - startFill, 1f - targetFill, progress);
            }
        }

        private void AnimEvent_SetAnchorsToUpdate()
        {
            // Animation event: makes the widget's anchors refresh every frame so the edge changes
            // are applied.
            GUIUtils.SetAnchorsUpdateMode(targetWidget.gameObject, UIRect.AnchorUpdate.OnUpdate);
        }

        private void AnimEvent_SetAnchorsToStatic()
        {
        }
    }
}
