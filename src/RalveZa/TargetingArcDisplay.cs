/*
 * Draws a raised arc between two transforms as a LineRenderer strip sampled from a four-point
 * NURBS spline. Callers place the ends with SetWorldPositions, pick a material with
 * SetMaterialState, and start or stop the arc through isAnimating. While the Animator's layer 0 is
 * in "ArcAnimation", LateUpdate rebuilds the spline, the line widths and the texture offset every
 * frame. Each [0,1] blend field interpolates between the x and y of its matching Vector2 pair.
 */
using System.Linq;
using UnityEngine;

namespace RalveZa
{
    [RequireComponent(typeof(NURBSplineComponent), typeof(LineRenderer), typeof(Animator))]
    public class TargetingArcDisplay : MonoBehaviour
    {
        [SerializeField]
        private Material deployMaterial;
        [SerializeField]
        private Material attackMaterial;
        [SerializeField]
        private Transform startTransform;
        [SerializeField]
        private Transform endTransform;

        [SerializeField, Range(0,1)]
        private float startWidthBlend;
        [SerializeField, Range(0, 1)]
        private float endWidthBlend;
        [SerializeField, Range(0, 1)]
        private float arcHeightBlend;
        [SerializeField]
        private Vector2 startWidths = new Vector2(0.25f, 0.1f);
        [SerializeField]
        private Vector2 endWidths = new Vector2(0.5f, 0.1f);
        [SerializeField]
        private Vector2 arcHeights = new Vector2(1.5f, 1.25f);

        [SerializeField, Range(0, 1)]
        private float arcMaterialUV;
        [SerializeField, Range(0, 1)]
        private float arcAlpha;

        [SerializeField]
        private NURBSplineComponent nurbsComponent;
        [SerializeField]
        private LineRenderer lineRenderer;
        [SerializeField]
        private Animator animComponent;


        public enum ArcMaterialState
        {
            DEPLOY,
            ATTACK
        }

        public void SetMaterialState(ArcMaterialState newState)
        {
            switch (newState)
            {
                case ArcMaterialState.DEPLOY:
                    // Each call assigns a fresh copy of the chosen material, so LateUpdate's
                    // offset and _Visibility edits change that copy rather than the serialized
                    // asset.
                    lineRenderer.material = new Material(deployMaterial);
                    break;
                case ArcMaterialState.ATTACK:
                    lineRenderer.material = new Material(attackMaterial);
                    break;
                default:
                    break;
            }
        }

        public void SetWorldPositions(Vector3 startWorldPos, Vector3 endWorldPos)
        {
            startTransform.position = startWorldPos;
            endTransform.position = endWorldPos;
        }

        public bool isAnimating
        {
            get
            {
                // Reads the current state of layer 0 only, so the arc is treated as active just
                // while that layer is in "ArcAnimation".
                return animComponent.GetCurrentAnimatorStateInfo(0).IsName("ArcAnimation");
            }
            set
            {
                // Either state restarts from normalized time 0, so setting true again replays the
                // animation from its start.
                animComponent.Play(value ? "ArcAnimation" : "Idle", 0, 0.0f);
            }
        }

        private void LateUpdate()
        {
            // The line is hidden in every other state, and the spline is left untouched.
            lineRenderer.enabled = isAnimating;

            if (!isAnimating)
            {
                return;
            }

            // Peak sits above the higher endpoint, e.g. local y 0 and 2 with arcHeightBlend 0
            // gives 2 + 1.5 = 3.5.
            float maxHeight = Mathf.Max(startTransform.localPosition.y, endTransform.localPosition.y) + Mathf.Lerp(arcHeights.x, arcHeights.y, arcHeightBlend);

            Vector3 toEnd = endTransform.localPosition - startTransform.localPosition;
            // Only the horizontal run is kept, so the inner control points advance along the
            // ground while their height comes from maxHeight.
            toEnd.y = 0;

            //update nurbs
            NURBSpline spline = nurbsComponent.spline;
            spline.EditPoint(0, startTransform.localPosition);
            // Both inner points sit at the peak height, one third and two thirds along the run.
            spline.EditPoint(1, startTransform.localPosition + (Vector3.up * (maxHeight - startTransform.localPosition.y)) + (toEnd * 0.333333f));
            spline.EditPoint(2, startTransform.localPosition + (Vector3.up * (maxHeight - startTransform.localPosition.y)) + (toEnd * 0.666667f));
            spline.EditPoint(3, endTransform.localPosition);
            nurbsComponent.Resample();

            Vector3[] samples = spline.ToPolyLine(nurbsComponent.numSamples);
            // The vertex count is set before the positions so the renderer holds exactly the
            // sampled points.
            lineRenderer.SetVertexCount(samples.Length);
            lineRenderer.SetPositions(samples);
            
            //update width
            float startWidth = Mathf.Lerp(startWidths.x, startWidths.y, startWidthBlend);
            float endWidth = Mathf.Lerp(endWidths.x, endWidths.y, endWidthBlend);
            lineRenderer.SetWidth(startWidth, endWidth);

            //update material
            Vector2 uvOffset = lineRenderer.material.GetTextureOffset("_MainTex");
            // Scrolls by a fraction of the texture's horizontal tiling, e.g. scale 4 and
            // arcMaterialUV 0.5 give an x offset of -2; y keeps its current value.
            uvOffset.x = lineRenderer.material.GetTextureScale("_MainTex").x * -arcMaterialUV;
            lineRenderer.material.SetTextureOffset("_MainTex", uvOffset);
            lineRenderer.material.SetFloat("_Visibility", arcAlpha);
        }
    }
}
