/*
 * Drives a HUD panel's show and hide by combining three animations: a fade of the widget's alpha,
 * a width tween between a stored width and closedWidth, and a vertical slide between y 0 and a
 * spot below the panel. The alpha tween is returned to the base class as the present or hide
 * tween. The present and hide paths, animated or not, each call SizeAnim and PositionAnim. Both
 * first remove any running tween of their own kind, so at most one width tween and one position
 * tween run at a time. While a width tween runs, a coroutine makes the listed widgets' anchors
 * update every frame. When the newest resize ends, it switches them back to updating on enable,
 * and anchorCoroutineID lets only that newest coroutine restore them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
    public class HudActionsPanelPresentableView : TweenPresentableView
    {
        [Header("Actions Panel")]
        public List<UIWidget> widgetsToUpdateWhileResizing;
        [Range(0,1.0f)]
        public float positionAnimDuration = 0.2f;
        [Range(0,1.0f)]
        public float expandAnimDuration = 0.2f;
        public GoEaseType resizeEaseType = GoEaseType.QuadInOut;
        public int closedWidth = 100;
        [Range(0,1.0f)]
        public float closeAnimDuration = 0.2f;
        public GoEaseType closeEaseType = GoEaseType.CubicIn;
        /// <summary>
        /// Width the panel takes when shown. It stays 0 until SetHorizontalSize is called and is
        /// applied by the present paths.
        /// </summary>
        private int currentWidth;
        /// <summary>
        /// Incremented by each animated resize, so an older anchor coroutine can tell that a newer
        /// one has replaced it.
        /// </summary>
        private int anchorCoroutineID;
        private GoTween currenWidthTween;
        private GoTween currentPositionTween;

        public void SetHorizontalSize(int width, bool animated = true, Action onResizeComplete = null)
        {
            // The width is stored even while hidden so the next present animates to it. While
            // hidden, no resize runs and onResizeComplete is not invoked.
            currentWidth = width;
            if (isVisible)
                SizeAnim(currentWidth, animated, onResizeComplete);
        }
           
        /// <summary>
        /// Sets the initial state of the view to hidden
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // Starts collapsed: width closedWidth, slid below its resting spot and fully
            // transparent, so the first present animates from there.
            HideWithoutAnimation();
        }

        /// <summary>
        /// Returns the tween for presenting the view
        /// </summary>
        protected override GoTween GetPresentTween()
        {
            SizeAnim(currentWidth, true);
            PositionAnim(true, true);

            return new GoTween(widget, animationDuration, new GoTweenConfig()
                .floatProp("alpha", 1)){ easeType = GoEaseType.CubicIn  };
        }

        /// <summary>
        /// Returns the tween for hiding the view
        /// </summary>
        protected override GoTween GetHideTween()
        {
            SizeAnim(closedWidth, true);
            PositionAnim(false, true);

            return new GoTween(widget, animationDuration, new GoTweenConfig()
                .floatProp("alpha", 0)){ easeType = GoEaseType.ExpoOut  };
        }

        /// <summary>
        /// Presents the view without an animation
        /// </summary>
        protected override void PresentWithoutAnimation()
        {
            SizeAnim(currentWidth, false);
            PositionAnim(true, false);
            widget.alpha = 1;
        }
           

        /// <summary>
        /// Hides the view without an animation
        /// </summary>
        protected override void HideWithoutAnimation()
        {
            SizeAnim(closedWidth, false);
            PositionAnim(false, false);
            widget.alpha = 0;
        }

        private void PositionAnim(bool open, bool animated)
        {
            if(currentPositionTween != null)
                Go.removeTween(currentPositionTween);
            
            var newPos = transform.localPosition;
            // The hidden position sits the panel's height plus 20 below y 0; for example, a widget
            // 80 high moves to y -100. Only y changes; x and z keep their current values.
            newPos.y = open ? 0 : -widget.height - 20;

            if (animated)
            {
                currentPositionTween = new GoTween(transform, positionAnimDuration, new GoTweenConfig()
                    .localPosition( newPos ));

                // Both directions use positionAnimDuration; only the ease differs, with opening
                // using resizeEaseType and closing using closeEaseType.
                currentPositionTween.easeType = open ? resizeEaseType : closeEaseType;

                Go.addTween(currentPositionTween);
            }
            else
                transform.localPosition = newPos;
        }

        private void SizeAnim(int width, bool animated, System.Action onResizeComplete = null)
        {
            if(currenWidthTween != null)
                Go.removeTween(currenWidthTween);

            if (animated)
            {
                // Closing is detected purely by target width. Any resize to a width equal to
                // closedWidth, including one from SetHorizontalSize, uses the close duration and
                // ease.
                var isClosingAnim = width == closedWidth;
                var duration = isClosingAnim ? closeAnimDuration : expandAnimDuration;
                
                currenWidthTween = new GoTween(widget, duration, new GoTweenConfig()
                    .intProp("width", width));

                currenWidthTween.easeType = isClosingAnim ? closeEaseType : resizeEaseType;

                Go.addTween(currenWidthTween);

                // The coroutine waits as long as the tween, so the anchors of dependent widgets
                // follow the width change while it runs.
                StartCoroutine(UpdateAnchorsUntilAnimationCompletesCoroutine(duration, onResizeComplete));
            }
            else
            {
                widget.width = width;
                // Without animation the width jumps at once, so a single anchor refresh of each
                // listed widget's children is enough.
                foreach (var widgetToUpdate in widgetsToUpdateWhileResizing)
                {
                    GUIUtils.UpdateAnchorsInAllChildren(widgetToUpdate.gameObject);
                }

                if (onResizeComplete != null)
                    onResizeComplete();
            }
        }

        private IEnumerator UpdateAnchorsUntilAnimationCompletesCoroutine(float duration, Action onResizeComplete = null)
        {
            var currentCoroutineId = ++anchorCoroutineID;

            foreach (var widgetToUpdate in widgetsToUpdateWhileResizing)
            {
                GUIUtils.SetAnchorsUpdateMode(widgetToUpdate.gameObject, UIRect.AnchorUpdate.OnUpdate);
            }

            // The extra null yield lets one more frame pass after the duration, so anchors can
            // update after the tween's last step.
            yield return new WaitForSeconds(duration);
            yield return null;

            if (onResizeComplete != null)
                onResizeComplete();

            // Example: resizes A then B start coroutines with IDs 1 and 2. When coroutine 1
            // finishes, anchorCoroutineID is 2, so it leaves the anchors in per-frame mode for
            // coroutine 2 to restore.
            if (anchorCoroutineID != currentCoroutineId)
                yield break;

            foreach (var widgetToUpdate in widgetsToUpdateWhileResizing)
            {
                GUIUtils.SetAnchorsUpdateMode(widgetToUpdate.gameObject, UIRect.AnchorUpdate.OnEnable);
            }
            
        }

    }
}
