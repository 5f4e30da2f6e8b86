/*
 * Routes spotlight and highlight signals to SpotlightOverlayView, resolving trigger ids to scene
 * widgets through ITriggerIDService and turning map tiles into world positions. Showing or hiding
 * the overlay also dispatches the opposite value on the home Tappi visibility signal. SetLock
 * builds a greyed-out copy of a locked widget under its own panel, named from the marker id, and
 * gives button copies a tooltip. Unlocking finds that copy again by name and destroys it.
 */
using UnityEngine;

namespace RalveZa
{
    public class SpotlightOverlayMediator : ListenerMediator
    {
        [Inject]
        public SpotlightOverlayView view { get; set; }

        [Inject]
        public ITriggerIDService triggerIdService { get; set; }

        [Inject]
        public SpotlightOverlaySetVisibilitySignal spotlightOverlaySetVisibilitySignal { get; set; }
        
        [Inject]
        public SpotlightOverlayOnMarkerSignal spotlightOverlayOnMarkerSignal { get; set; }
        
        [Inject]
        public SpotlightOverlayOnTileSignal spotlightOverlayOnTileSignal { get; set; }

        [Inject]
        public SpotlightHighlightMarkerSignal spotlightHighlightMarkerSignal { get; set; }
        
        [Inject]
        public SpotlightHighlightTileSignal spotlightHighlightTileSignal { get; set; }
        
        [Inject]
        public SpotlightWarmUpHandsSignal spotlightWarmUpHandsSignal { get; set; }

        [Inject]
        public SpotlightLockButtonSignal spotlightLockButtonSignal { get; set; }

        [Inject]
        public ToggleHomeTappiVisibilitySignal toggleHomeTappiVisibilitySignal { get; set; }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();

            RegisterListener(spotlightOverlaySetVisibilitySignal, SetVisibility);
            RegisterListener(spotlightOverlayOnMarkerSignal, OnMarker);
            RegisterListener(spotlightOverlayOnTileSignal, OnTile);
            RegisterListener(spotlightHighlightMarkerSignal, OnHighlightMarker);
            RegisterListener(spotlightHighlightTileSignal, OnHighlightTile);
            // WarmupHands is bound directly because it needs no data from the signal.
            RegisterListener(spotlightWarmUpHandsSignal, view.WarmupHands);
            RegisterListener(spotlightLockButtonSignal, OnLockButton);
        }

        public void SetVisibility(bool visible)
        {
            // Dispatches the inverse, so the home toggle hides while the spotlight shows and
            // reappears when it hides.
            toggleHomeTappiVisibilitySignal.Dispatch(!visible);
            view.SetVisibility(visible);
        }

        private void OnMarker(SpotlightMoveToMarkerParams parameters)
        {
            // An unknown marker id is ignored: nothing moves, resizes or becomes visible.
            var marker = triggerIdService.GetWidgetByID(parameters.markerId);
            if (marker != null)
            {
                view.SetMarkerType(parameters.usePlainMarker);
                // Animates only when the overlay is already visible. A hidden overlay jumps
                // straight to the marker and is then shown there.
                view.MoveToMarker(marker.transform, view.isVisible, parameters.onComplete);
                // Size precedence is autoSizeToMarkerWidget first, then a positive customSize,
                // then defaultSize. With auto-size, a 120 x 80 widget gives 120, which SetSize
                // raises to minimumSize (300 by default). If the marker has no UIWidget, auto-size
                // leaves the current size unchanged.
                if (parameters.autoSizeToMarkerWidget)
                {
                    var widget = marker.GetComponent<UIWidget>();
                    if (widget != null)
                    {
                        view.SetSize(Mathf.Max(widget.width, widget.height), true);
                    }
                }
                else if (parameters.customSize > 0)
                {
                    view.SetSize(parameters.customSize, true);
                }
                else
                {
                    view.SetSize(view.defaultSize, true);
                }

                view.SetVisibility(true);
            }
        }

        private void OnTile(SpotlightMoveToTileParams parameters)
        {
            view.SetMarkerType(parameters.usePlainMarker);
            var tile = parameters.tile;
            // Centre of the tile in world space, at height 0.3, with the tile's y running along
            // negative world z. For example, tile (3, 5) maps to (3.5, 0.3, -5.5).
            var worldPosition = new Vector3(tile.position.x + 0.5f, 0.3f, -(tile.position.y + 0.5f));
            // Animates only when the overlay is already showing; otherwise the ring is placed at
            // once.
            if (view.isVisible)
            {
                view.PointAtMapPosition(worldPosition, true, parameters.onComplete);
            }
            else
            {
                view.PointAtMapPosition(worldPosition, false, parameters.onComplete);
            }

            view.SetVisibility(true);
        }

        /// <summary>
        /// A missing marker is ignored; otherwise every highlight option passes through unchanged
        /// to the view.
        /// </summary>
        private void OnHighlightMarker(SpotlightHighlightMarkerParams parameters)
        {
            var marker = triggerIdService.GetWidgetByID(parameters.markerId);

            if (marker != null)
            {
                view.HighlightMarker(
                    marker.transform,
                    parameters.scaleFactor,
                    parameters.pulsate,
                    parameters.direction,
                    parameters.showScrim,
                    parameters.useHand,
                    parameters.useArrow,
                    parameters.showGlow,
                    parameters.arrowDistance,
                    parameters.onComplete);
            }
        }

        private void OnHighlightTile(SpotlightHighlightTileParams parameters)
        {
            var tile = parameters.tile;
            // A null tile is a no-op, so nothing is highlighted and onComplete is not called.
            if (tile == null)
            {
                return;
            }

            var worldPosition = new Vector3(tile.position.x + 0.5f, 0.3f, -(tile.position.y + 0.5f));
            view.HighlightMapPosition(worldPosition, parameters.showScrim, parameters.direction, parameters.onComplete);
        }

        /// <summary>
        /// Editor context-menu entries that lock and unlock a fixed trigger id through SetLock, for
        /// trying the greyout by hand.
        /// </summary>
        [ContextMenu("Run Lock Test")]
        private void RunLockTest()
        {
            string spotlight_locked_tile_id = "63616d706169676e5f73796e635f6d617463685f627574746f6e";

            StartCoroutine(SetLock(spotlight_locked_tile_id, true, "HEHEHE"));
        }

        [ContextMenu("Run Unlock Test")]
        private void RunUnlockTest()
        {
            string spotlight_locked_tile_id = "63616d706169676e5f73796e635f6d617463685f627574746f6e";

            StartCoroutine(SetLock(spotlight_locked_tile_id, false, "HEHEHE"));
        }

        private void OnLockButton(SpotlightLockButtonParams lockParams)
        {
            // SetLock contains no yield that waits, so StartCoroutine runs it to the end before
            // returning.
            StartCoroutine(SetLock(lockParams.triggerId, lockParams.locked, lockParams.lockText));
        }


        System.Collections.IEnumerator SetLock(string markerId, bool locked, string text)
        {
            // The greyed copy is found again by this GameObject name, so there is at most one copy
            // per id. Locking when a copy exists, or unlocking when none exists, does nothing.
            string shadow_id = "greyout_" + markerId;

            GameObject prevCopy = GameObject.Find(shadow_id);
            if(prevCopy != null && !locked)
            {
                Destroy(prevCopy);
                yield break;
            }
            if(prevCopy == null && locked)
            {
                // Requires the id to resolve to a widget with a TriggerIDComponent and a UIPanel
                // ancestor; otherwise the dereferences below throw.
                GameObject obj = triggerIdService.GetWidgetByID(markerId);
                var triggerId = obj.GetComponent<TriggerIDComponent>();
                // The new parent sits under the same parent at the original's local position. The
                // clone is placed at local zero beneath it, so it lines up over the original.
                GameObject js_parent = new GameObject(shadow_id);
                js_parent.transform.parent = obj.transform.parent;
                js_parent.transform.localPosition = obj.transform.localPosition;
                js_parent.transform.localScale = Vector3.one;
                js_parent.layer = obj.layer;

                // The copy gets its own panel one depth above the original's panel, with sorting
                // order raised by greyoutSortOrder, so it draws over the original.
                var panel = js_parent.AddComponent<UIPanel>();
                var parentPanel = obj.GetComponentInParent<UIPanel>();
                panel.depth = parentPanel.depth + 1;
                panel.sortingOrder = parentPanel.sortingOrder + view.greyoutSortOrder;

                // The id is suffixed only while cloning, so the clone carries id + "_copy" and not
                // the original id. The original id is restored on the original at the end.
                var prevId = triggerId.id;
                triggerId.id = triggerId.id + "_copy";
                GameObject js_instance = Instantiate(obj);
                js_instance.transform.parent = js_parent.transform;
                js_instance.transform.localPosition = Vector3.zero;
                js_instance.transform.localScale = Vector3.one;
                js_instance.layer = obj.layer;

                UISprite[] sprites = js_instance.GetComponentsInChildren<UISprite>();
                foreach(UISprite spr in sprites)
                {
                    spr.atlas = view.greyoutAtlas;
                }

                // Inactive children are included, so renderers enabled later also draw one step
                // above the new panel's sorting order.
                Renderer[] renderers = js_instance.GetComponentsInChildren<Renderer>(true);
                foreach(Renderer r in renderers)
                {
                    r.sortingOrder = parentPanel.sortingOrder + view.greyoutSortOrder + 1;
                }

                // Only copies that have a BasicButtonView get a tooltip. Their button behaviour is
                // disabled and a ToolTipConfigView is added, carrying the given text and the
                // view's tooltip prefab.
                BasicButtonView button = js_instance.GetComponent<BasicButtonView>();
                if(button != null)
                {
                    button.enabled = false;
                    var tooltip = js_instance.AddComponent<ToolTipConfigView>();
                    tooltip.inputDetectable = js_instance.GetComponent<InputDetectable>();
                    tooltip.textLocString = text;
                    tooltip.titleLocString = " ";
                    tooltip.toolTipPrefab = view.tooltipPrefab;

                    // Anchor object for the tooltip, starting at the button copy's position.
                    GameObject parent = new GameObject("tooltip_parent");
                    parent.transform.parent = button.transform;
                    parent.transform.localScale = Vector3.one;
                    parent.transform.localPosition = Vector3.zero;

                    // Clamps the anchor's world x to ±(halfWidth − tooltipTextWidth/2) ×
                    // lossyScale.x, using this GameObject's UIWidget. For example, width 1000,
                    // tooltipTextWidth 500 and scale 1 keep x between −250 and 250. A UIWidget
                    // must be present here.
                    var widget = gameObject.GetComponent<UIWidget>();
                    float halfWidth = widget.width/2f;
                    var pos = parent.transform.position;
                    float scale = widget.transform.lossyScale.x;
                    float clampedX = pos.x;
                    if (pos.x < (-halfWidth + view.tooltipTextWidth/2) * scale)
                    {
                        clampedX = (-halfWidth + view.tooltipTextWidth/2) * scale;
                    }
                    else if (pos.x > (halfWidth - view.tooltipTextWidth/2) * scale)
                    {
                        clampedX = (halfWidth - view.tooltipTextWidth/2) * scale;
                    }
                    parent.transform.position = new Vector3(clampedX, pos.y, pos.z);

                    tooltip.toolTipParent = parent;
                    // AddComponent already ran OnEnable before these fields were set. Toggling
                    // enabled off and on makes Unity call OnDisable and OnEnable again with the
                    // fields in place.
                    tooltip.enabled = false;
                    tooltip.enabled = true;
                }

                triggerId.id = prevId;
            }
        }
    }
}
