/*
 * Draws a spotlight in two layers. A ring (spotlightGo, ringTransform) moves and resizes to point
 * at UI markers or map tiles. A highlight layer (highlightGo) shows a clone of a marker with
 * optional hand, arrow, glow and scrim. Positions from other cameras reach this UI camera through
 * viewport coordinates. Once a move to a map position completes, that position is held, and
 * LateUpdate re-projects it and resizes the ring every frame so it follows the match camera. Size
 * and position tweens are replaced by newer requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    [RequireComponent(typeof(UIWidget))]
    public class SpotlightOverlayView : View
    {
        public GameObject spotlightGo;

        public Transform ringTransform;

        public BasePresentableView presentable;

        public MeshRenderer spotlightRenderer;

        public Texture clickMarkerTexture;

        public Texture plainMarkerTexture;

        public GameObject highlightGo;

        public Transform highlightRoot;

        public Transform highlightParent;

        public TweenScale pulsator;

        public List<GameObject> handVariants;

        public GameObject highlightScrim;

        public GameObject arrowGo;

        public Transform arrowDistanceNode;

        public GameObject glowGo;

        public RendererLayerOrder rendererLayerOrder;

        public GameObject tooltipPrefab;

        public UIAtlas greyoutAtlas;

        /// <summary>
        /// Set only through SetVisibility. LateUpdate does work only while this or highlightVisible
        /// is true.
        /// </summary>
        public bool isVisible { get; private set; }

        /// <summary>
        /// Ring size in UI units. SetSize never goes below minimumSize and scales the ring by half
        /// the size.
        /// </summary>
        public int defaultSize = 400;

        public int minimumSize = 300;

        [Range(0, 3.0f)]
        public float tileSizeScale = 1.4f;

        /// <summary>
        /// World units per second on the UI camera; MoveToPosition takes distance / moveSpeed
        /// seconds.
        /// </summary>
        [Range(0, 6.0f)]
        public float moveSpeed = 1.4f;

        public float sizeTweenDuration = 0.6f;

        /// <summary>
        /// Added to every panel depth in a highlight clone; rendererLayerOrderBaseOrder is added to
        /// their sorting orders.
        /// </summary>
        public int depthOffset = 60010;

        public int rendererLayerOrderBaseOrder = 49;

        public int greyoutSortOrder = 10;

        public float tooltipTextWidth = 500;

        private GoTween sizeTween;

        private GoTween positionTween;

        /// <summary>
        /// The onComplete of the running MoveToPosition tween. It is invoked early if that tween is
        /// cancelled, so an interrupted move still reports completion.
        /// </summary>
        private Action prevMoveToPositionOnComplete = null;

        private UIRoot spotlightUIRoot;

        private UICamera spotlightCamera;

        /// <summary>
        /// True only after a move to a map position has finished, and cleared by any marker move or
        /// highlight. While true, LateUpdate keeps the ring on mapPositionToHold.
        /// </summary>
        private bool holdingMapPosition = false;

        private Vector3 mapPositionToHold = Vector3.zero;

        private bool highlightVisible = false;

        protected override void Awake()
        {
            base.Awake();

            // The UI camera under the parent UIRoot is the target space for every projection
            // below.
            spotlightUIRoot = GetComponentInParent<UIRoot>();
            spotlightCamera = spotlightUIRoot.GetComponentInChildren<UICamera>();

            highlightGo.SetActive(false);
            spotlightGo.SetActive(false);

            // Both layers start hidden, with the ring at defaultSize and no animation.
            SetSize(defaultSize);
        }

        public void WarmupHands()
        {
            StartCoroutine(WarmupToPreventFlicker());
        }

        /// <summary>
        /// Waits a frame, moves the highlight 3000 units up in local space and shows every hand for
        /// one second. It then hides them and returns the highlight to local zero, leaving
        /// highlightGo inactive.
        /// </summary>
        private IEnumerator WarmupToPreventFlicker()
        {
            yield return null;
            highlightGo.transform.localPosition = new Vector3(0, 3000);

            ForceShowHands(true);
            yield return new WaitForSeconds(1);
            ForceShowHands(false);
            highlightGo.transform.localPosition = new Vector3(0, 0);
        }

        private void ForceShowHands(bool visible)
        {
            highlightGo.SetActive(visible);
            foreach (var handGo in handVariants)
            {
                handGo.SetActive(visible);
            }
        }

        /// <summary>
        /// Hiding also deactivates the highlight layer, but showing doesn't bring it back;
        /// spotlightGo is not touched here.
        /// </summary>
        public void SetVisibility(bool visible)
        {
            isVisible = visible;
            presentable.SetVisible(visible);
            if (!visible)
            {
                highlightGo.SetActive(false);
                highlightVisible = false;
            }
        }

        /// <summary>
        /// Switches to ring mode by hiding the highlight. The texture is set on sharedMaterial, so
        /// the change reaches every renderer that shares that material.
        /// </summary>
        public void SetMarkerType(bool isPlainMarker = false)
        {
            highlightGo.SetActive(false);
            spotlightGo.SetActive(true);
            
            if (isPlainMarker)
            {
                spotlightRenderer.sharedMaterial.SetTexture("_MainTex", plainMarkerTexture);
            }
            else
            {
                spotlightRenderer.sharedMaterial.SetTexture("_MainTex", clickMarkerTexture);
            }
        }

        /// <summary>
        /// Example: size 250 is raised to 300, giving scale (150, 150, 150). A new animated call
        /// removes the running size tween so only the latest target applies. Completion nulls
        /// sizeTween, which LateUpdate checks before it sets sizes itself.
        /// </summary>
        public void SetSize(int size, bool animated = false)
        {
            size = Mathf.Max(minimumSize, size);
            var targetScale = Vector3.one * (size * 0.5f);
            var target = ringTransform;
            if (animated)
            {
                if (sizeTween != null)
                {
                    Go.removeTween(sizeTween);
                }

                sizeTween = new GoTween(target, sizeTweenDuration,
                    new GoTweenConfig()
                        .scale(targetScale)
                        .setEaseType(GoEaseType.ElasticOut),
                    tween =>
                    {
                        sizeTween = null;
                    });

                Go.addTween(sizeTween);
            }
            else
            {
                target.localScale = targetScale;
            }
        }

        public void SetPosition(Vector3 targetWorldPos, Action onComplete = null)
        {
            // Cancelling first fires any pending move callback. The presentable's own z is kept,
            // and both the ring and the highlight root jump to the target. onComplete then runs
            // synchronously.
            CancelPreviousMovementTweening();
            targetWorldPos = targetWorldPos.SetZ(this.presentable.transform.position.z);
            this.presentable.transform.position = targetWorldPos;
            highlightRoot.position = targetWorldPos;
            if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>
        /// Animates only the presentable; highlightRoot stays put. Holding stops, and callers that
        /// want it restart it on completion. z is equalised first, so a target 2.8 units away at
        /// moveSpeed 1.4 takes 2 s. A target within 0.01 completes at once without a tween.
        /// </summary>
        public void MoveToPosition(Vector3 targetWorldPos, Action onComplete = null)
        {
            CancelPreviousMovementTweening();
            ResetMapPositionHolding();
            prevMoveToPositionOnComplete = onComplete;
            Transform target = this.presentable.transform;
            targetWorldPos = targetWorldPos.SetZ(this.presentable.transform.position.z);
            float distance = Vector3.Distance(target.position, targetWorldPos);
            float timeToReach = distance / moveSpeed;

            if ((target.position - targetWorldPos).magnitude < 0.01f)
            {
                prevMoveToPositionOnComplete = null;
                positionTween = null;
                if (onComplete != null)
                {
                    onComplete();
                }

                return;
            }

            positionTween = new GoTween(target, timeToReach,
                new GoTweenConfig()
                    .position(targetWorldPos)
                    .setEaseType(GoEaseType.QuadInOut),
                tween =>
                {
                    prevMoveToPositionOnComplete = null;
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                });

            Go.addTween(positionTween);
        }

        /// <summary>
        /// Without MatchSceneRoot.instance this returns without calling onComplete. Holding starts
        /// only when the move completes; if it started earlier, LateUpdate's SetPosition would
        /// cancel the running tween.
        /// </summary>
        public void PointAtMapPosition(Vector3 targetWorldPos, bool animated, Action onComplete = null)
        {
            var instance = MatchSceneRoot.instance;
            if (instance == null)
            {
                return;
            }

            mapPositionToHold = targetWorldPos;

            MoveOrSetPosition(instance.matchCameraService.matchCamera, mapPositionToHold, animated,
                () =>
                {
                    holdingMapPosition = true;
                    onComplete?.Invoke();
                });

            // The size is computed from the newly stored mapPositionToHold and is animated
            // together with the move.
            var uiSize = GetUISizeOfWorldTile(mapPositionToHold);
            SetSize(uiSize, animated);
        }

        private void ResetMapPositionHolding()
        {
            holdingMapPosition = false;
        }

        public void MoveToMarker(Transform marker, bool animated, Action onComplete = null)
        {
            ResetMapPositionHolding();
            var markerPosition = marker.position;
            var widget = marker.GetComponent<UIWidget>();
            // For a non-centre pivot, worldCenter is used so the ring sits on the widget's middle
            // and not on its pivot point.
            if (widget != null && widget.pivot != UIWidget.Pivot.Center)
            {
                // Offset from pivot have to be corrected manually
                markerPosition = widget.worldCenter;
            }

            // Projects through the camera that renders the marker, so markers drawn by other UI
            // cameras map correctly into the spotlight camera.
            var camera = GUIUtils.FindRenderingCamera(marker);
            MoveOrSetPosition(camera, markerPosition, animated, onComplete);
        }

        private void MoveOrSetPosition(Camera camera, Vector3 position, bool animated, Action onComplete)
        {
            // World to viewport on the source camera, then viewport to world on the spotlight
            // camera. The viewport z is taken as depth but is replaced by the presentable's z in
            // SetPosition and MoveToPosition.
            Vector3 markerCameraScreenPosition = camera.WorldToViewportPoint(position);
            Vector3 uiCameraWorldPosition =
                spotlightCamera.GetComponent<Camera>().ViewportToWorldPoint(markerCameraScreenPosition);

            if (animated)
            {
                MoveToPosition(uiCameraWorldPosition, onComplete);
            }
            else
            {
                SetPosition(uiCameraWorldPosition, onComplete);
            }
        }

        /// <summary>
        /// The stored callback is invoked here after the tween is removed. It is cleared before the
        /// call, so it runs at most once even if it starts another move. Once a tween has finished,
        /// its callback is already null and nothing runs.
        /// </summary>
        private void CancelPreviousMovementTweening()
        {
            bool hasPreviousTween = positionTween != null;
            
            if (positionTween != null)
            {
                Go.removeTween(positionTween);
            }

            if (hasPreviousTween)
            {
                if (prevMoveToPositionOnComplete != null)
                {
                    var tmp = prevMoveToPositionOnComplete;
                    prevMoveToPositionOnComplete = null;
                    tmp();
                }
            }
        }

        /// <summary>
        /// direction picks the hand whose list index equals it (shown only with showHand) and
        /// rotates the arrow by −direction degrees about z. A scale of 0 builds no clone, leaving
        /// the hand, arrow and glow at the marker with root scale 1.
        /// </summary>
        public void HighlightMarker(Transform marker, float scale, bool pulsate, int direction, bool showScrim, bool showHand, bool showArrow, bool showGlow, float arrowDistance, Action onComplete = null)
        {
            highlightGo.SetActive(true);
            spotlightGo.SetActive(false);
            highlightVisible = true;

            Logger.Debug("Highlighting " + marker.name);

            ResetMapPositionHolding();

            for (int i = 0; i < handVariants.Count; i++)
            {
                handVariants[i].SetActive(i == direction && showHand);
            }

            arrowGo.SetActive(showArrow);
            arrowGo.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -direction));
            arrowDistanceNode.localPosition = new Vector3(0, arrowDistance);

            glowGo.SetActive(showGlow);

            highlightScrim.SetActive(showScrim);

            var markerPosition = marker.position;
            var widget = marker.GetComponent<UIWidget>();
            if (widget != null && widget.pivot != UIWidget.Pivot.Center)
            {
                // Offset from pivot have to be corrected manually
                markerPosition = widget.worldCenter;
            }

            // Any previous clone is removed before a new one is built, so there is at most one
            // clone in highlightParent.
            GameObjectUtil.DestroyAllChildren(highlightParent);

            if (scale != 0)
            {
                // autoRegister is turned off on the original's trigger components before cloning,
                // so the copies are made with it off. The originals get their values back at the
                // end.
                var triggerIDComponents = marker.GetComponentsInChildren<TriggerIDComponent>();
                var prevAutoRegisters = new Dictionary<TriggerIDComponent, bool>();
                foreach (var triggerIDComponent in triggerIDComponents)
                {
                    prevAutoRegisters[triggerIDComponent] = triggerIDComponent.autoRegister;
                    triggerIDComponent.autoRegister = false;
                }

                Transform instance = GameObject.Instantiate(marker);
                instance.gameObject.SetActive(true);
                instance.parent = highlightParent;
                instance.localPosition = Vector3.zero;

                // Anchors are cleared so clone widgets keep their place under highlightParent
                // instead of following their anchor targets.
                var instanceWidgets = instance.GetComponentsInChildren<UIWidget>();
                foreach (var instanceWidget in instanceWidgets)
                {
                    instanceWidget.SetAnchor(null);
                }

                // Shifts by the local centre so the widget's centre, not its pivot, lands on
                // highlightRoot, which is placed at the centred markerPosition.
                if (widget != null && widget.pivot != UIWidget.Pivot.Center)
                {
                    // Offset from pivot have to be corrected manually
                    instance.localPosition -= widget.localCenter;
                }

                instance.localScale = Vector3.one;

                // When the original is clickable, the clone forwards input to it; this assumes the
                // clone has an InputDetectable too. Buttons, colliders and tweeners on the clone
                // are disabled below.
                var markerClickable = marker.GetComponent<InputDetectable>();
                if (markerClickable != null)
                {
                    var instanceClickable = instance.GetComponent<InputDetectable>();
                    instanceClickable.forwardToTarget = marker.gameObject;
                }

                var buttons = instance.GetComponentsInChildren<BasicButtonView>();
                foreach (var button in buttons)
                {
                    button.enabled = false;
                }

                var boxColliders = instance.GetComponentsInChildren<BoxCollider>();
                foreach (var collider in boxColliders)
                {
                    collider.enabled = false;
                }

                // Raises every clone panel by depthOffset and rendererLayerOrderBaseOrder, and
                // rendererLayerOrder by the same order, so the clone draws above the normal UI.
                // With the defaults, depth 5 becomes 60015.
                var panels = instance.GetComponentsInChildren<UIPanel>();
                foreach (var panel in panels)
                {
                    panel.depth += depthOffset;
                    panel.sortingOrder += rendererLayerOrderBaseOrder;
                }

                rendererLayerOrder.IncreaseSortingOrder(rendererLayerOrderBaseOrder);

                var tweeners = instance.GetComponentsInChildren<UITweener>();
                foreach (var t in tweeners)
                {
                    t.enabled = false;
                }

                var triggerIDsInInstance = instance.GetComponentsInChildren<TriggerIDComponent>();
                foreach (var triggerIDComponent in triggerIDsInInstance)
                {
                    triggerIDComponent.DoNotUnregisterOnDestroy();
                }
                
                foreach (var triggerIDComponentInHighlighted in prevAutoRegisters.Keys)
                {
                    triggerIDComponentInHighlighted.autoRegister = prevAutoRegisters[triggerIDComponentInHighlighted];
                }
                
            }

            highlightGo.SetActive(true);

            highlightRoot.position = markerPosition;
            // A scale of 0 means no clone, so the root falls back to 1.
            highlightRoot.localScale = Vector3.one * (scale != 0 ? scale : 1f);

            pulsator.enabled = pulsate;

            if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>
        /// Unlike HighlightMarker, the hand for direction is shown unconditionally and the arrow
        /// and glow are forced off. Placement has no animation and then holds the position, so the
        /// hand tracks the tile as the camera moves. Returns without onComplete if there is no
        /// match scene.
        /// </summary>
        public void HighlightMapPosition(Vector3 targetWorldPos, bool showScrim, int direction, Action onComplete = null)
        {
            var instance = MatchSceneRoot.instance;
            if (instance == null)
            {
                return;
            }

            for (int i = 0; i < handVariants.Count; i++)
            {
                handVariants[i].SetActive(i == direction);
            }

            highlightGo.SetActive(true);
            highlightVisible = true;
            spotlightGo.SetActive(false);

            GameObjectUtil.DestroyAllChildren(highlightParent);

            glowGo.SetActive(false);
            arrowGo.SetActive(false);
            highlightScrim.SetActive(showScrim);

            mapPositionToHold = targetWorldPos;
            
            MoveOrSetPosition(instance.matchCameraService.matchCamera, mapPositionToHold, false,
                () =>
                {
                    holdingMapPosition = true;
                    onComplete?.Invoke();
                });
        }

        private void LateUpdate()
        {
            if (!isVisible && !highlightVisible)
            {
                return;
            }
            
            // Re-projects the held point each frame without animation; SetPosition also cancels
            // any movement tween. The size is set only when no size tween runs, so an animated
            // resize can finish first.
            if (holdingMapPosition)
            {
                var instance = MatchSceneRoot.instance;
                if (instance == null)
                {
                    return;
                }

                var matchCamera = instance.matchCameraService.matchCamera;
                MoveOrSetPosition(matchCamera, mapPositionToHold, false, null);
                
                if (sizeTween == null)
                {
                    var uiSize = GetUISizeOfWorldTile(mapPositionToHold);
                    SetSize(uiSize, false);
                }
            }
        }

        /// <summary>
        /// Projects a 1 x 0.2 x 1 world box centred on mapPositionToHold into the match camera's
        /// viewport and scales the larger side by activeHeight and tileSizeScale. Example: 0.1 ×
        /// 1080 × 1.4 = 151.2, truncated to 151, which SetSize raises to 300. Returns 0 without a
        /// match scene.
        /// </summary>
        private int GetUISizeOfWorldTile(Vector3 worldTilePosition)
        {
            var instance = MatchSceneRoot.instance;
            if (instance == null)
            {
                return 0;
            }

            var cameraBounds = new Bounds(mapPositionToHold, new Vector3(1f, 0.2f, 1f));
            var rect = UnityExtensions.CalcViewportRect(cameraBounds, instance.matchCameraService.matchCamera);
            float rectSize = (Mathf.Max(rect.width, rect.height));

            return (int)(spotlightUIRoot.activeHeight * rectSize * tileSizeScale);
        }
    }
}
