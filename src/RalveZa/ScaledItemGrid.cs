/*
 * Every frame, this scales and fades each child of this object by how far it sits from the centre
 * of the parent scroll view's panel, looking up both values on two animation curves. Start finds
 * the UIScrollView in the parents, replacing any value set in the inspector. Update picks the
 * vertical or horizontal variant from adjustmentType; any other type calls a virtual hook that
 * does nothing here. The distance is divided by half the panel height or width and clamped to 0..1
 * before the curves are evaluated, so curve time 0 means centred and 1 means at or beyond the
 * edge.
 */
using UnityEngine;

namespace RalveZa {
    public class ScaledItemGrid : MonoBehaviour {
        public UIScrollView uiScrollView;
        public AnimationCurve itemScaleCurve;
        public AnimationCurve itemAlphaCurve;
        /// <summary>
        /// Selects which panel dimension normalizes the distance; values other than Vertical and
        /// Horizontal go to ScaleCustom.
        /// </summary>
        public ItemAdjustmentType adjustmentType = ItemAdjustmentType.Vertical;

        public void Start() {
            uiScrollView = GetComponentInParent<UIScrollView>();
        }

        void Update() {
            if (adjustmentType == ItemAdjustmentType.Vertical) {
                ScaleVertically();
            }
            else if (adjustmentType == ItemAdjustmentType.Horizontal) {
                ScaleHorizontally();
            }
            else {
                ScaleCustom();
            }
        }

        void ScaleHorizontally() {
            Vector3[] panelWorldCorners = uiScrollView.panel.worldCorners;

            // Corners 0 and 2 are opposite corners, so their midpoint is the panel centre; it is
            // moved into this transform's local space so it can be compared with each child's
            // localPosition.
            Vector3 scrollCenterInMyCoords = transform.InverseTransformPoint((panelWorldCorners[2] + panelWorldCorners[0]) * 0.5f);
            // Half the panel width is the distance at which the curves reach time 1.
            float scrollDistanceFromCenterToCorner = uiScrollView.panel.width * 0.5f;

            foreach (Transform child in transform) {
                // Every child needs a UIWidget, since its alpha is set below.
                UIWidget ui = child.GetComponent<UIWidget>();
                // This is the full 3D distance, not just the x offset. Example: panel width 400
                // gives a divisor of 200, so a child 100 units from the centre evaluates both
                // curves at 0.5, and one 300 units away is clamped to 1.
                float distanceFromScrollCenter = Mathf.Clamp01(Vector3.Distance(child.localPosition, scrollCenterInMyCoords) / scrollDistanceFromCenterToCorner);
                child.localScale = Vector3.one * itemScaleCurve.Evaluate(distanceFromScrollCenter);
                ui.alpha = itemAlphaCurve.Evaluate(distanceFromScrollCenter);
            }
        }

        void ScaleVertically() {
            Vector3[] panelWorldCorners = uiScrollView.panel.worldCorners;

            Vector3 scrollCenterInMyCoords = transform.InverseTransformPoint((panelWorldCorners[2] + panelWorldCorners[0]) * 0.5f);
            // Same as the horizontal pass, but normalized by half the panel height.
            float scrollDistanceFromCenterToCorner = uiScrollView.panel.height * 0.5f;

            foreach (Transform child in transform) {
                UIWidget ui = child.GetComponent<UIWidget>();
                float distanceFromScrollCenter = Mathf.Clamp01(Vector3.Distance(child.localPosition, scrollCenterInMyCoords) / scrollDistanceFromCenterToCorner);
                child.localScale = Vector3.one * itemScaleCurve.Evaluate(distanceFromScrollCenter);
                ui.alpha = itemAlphaCurve.Evaluate(distanceFromScrollCenter); 
            }
        }

        /// <summary>
        /// Called from Update for any adjustmentType other than Vertical or Horizontal; subclasses
        /// override it to apply their own scaling.
        /// </summary>
        protected virtual void ScaleCustom() { }
    }
}
