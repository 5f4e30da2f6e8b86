/*
 * These are scale and optional alpha tweens for an NGUI button that reacts to hover, press and
 * select, plus a focus state shared with a parent UIFocusContainer. Start records the target's
 * base scale once, and every tween target is that base multiplied component-wise by hover, pressed
 * or focused. OnFocus changes the focus flag and, when focus is gained, tells the container and
 * runs the onFocus delegates. It also shows or hides focusedSprite. Pressing always gives focus.
 * Disabling the object snaps the tween back to the base scale, and destroying it tells the
 * container.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RalveZa {
    public class UIButtonFocused : MonoBehaviour {
        protected bool mStarted;
        public bool changeAlpha;
        protected bool isFocused;
        public UIFocusContainer parentFocus;
        public UISprite focusedSprite;
        public Transform tweenTarget;
        /// <summary>
        /// Multipliers applied to the base scale with Vector3.Scale, not absolute scales.
        /// </summary>
        public Vector3 hover = new Vector3(0.93f, 0.93f, 0.93f);
        public Vector3 pressed = new Vector3(0.93f, 0.93f, .93f);
        public Vector3 focused = new Vector3(1.01f, 1.01f, 1.01f);
        public float duration = 0.1f;
        public List<EventDelegate> onFocus = new List<EventDelegate>();
        Vector3 mScale;

        /// <summary>
        /// The mStarted guard lets the event handlers call Start early without capturing the base
        /// scale twice.
        /// </summary>
        void Start() {
            if (!mStarted) {
                mStarted = true;
                if (tweenTarget == null) tweenTarget = transform;
                mScale = tweenTarget.localScale;
            }
        }
        void OnEnable() {
            if (mStarted) {
                // After re-enabling, this restores the hover look, because OnDisable snapped the
                // tween back to the base scale.
                OnHover(UICamera.IsHighlighted(gameObject));
            }
            if (parentFocus == null) {
                parentFocus = this.GetComponentInParent<UIFocusContainer>();
            }
        }

        void OnDisable() {
            if (mStarted && tweenTarget != null) {
                TweenScale ts = tweenTarget.GetComponent<TweenScale>();

                if (ts != null) {
                    // Jumps straight to the base scale and stops the tween, so a half-finished
                    // tween does not resume later.
                    ts.value = mScale;
                    ts.enabled = false;
                }
            }
        }

        void OnDestroy() {
            if (parentFocus != null) {
                parentFocus.NotifyDestroyed(this);
            }
        }

        void OnPress(bool isPressed) {
            if (enabled) {
                if (!mStarted) Start();
                OnFocus(true);
                // Pressed gives base×pressed; on release, a still highlighted button gives
                // base×hover, otherwise base×focused. Example: base 1, release off the button →
                // 1.01.
                TweenScale.Begin(tweenTarget.gameObject, duration, isPressed ? Vector3.Scale(mScale, pressed) :
                    (UICamera.IsHighlighted(gameObject) ? Vector3.Scale(mScale, hover) : Vector3.Scale(mScale, focused))).method = UITweener.Method.EaseInOut;

                if (changeAlpha) {
                    // OnFocus(true) has just set isFocused, so this tween targets full alpha.
                    TweenAlpha.Begin(tweenTarget.gameObject, duration, (isPressed || isFocused) ? 1f : 0.5f).method = UITweener.Method.EaseInOut;
                }
            }
        }

        void OnHover(bool isOver) {
            if (enabled) {
                if (!mStarted) Start();
                TweenScale.Begin(tweenTarget.gameObject, duration, isOver ? Vector3.Scale(mScale, hover) : mScale).method = UITweener.Method.EaseInOut;
                
                if (changeAlpha) {
                    TweenAlpha.Begin(tweenTarget.gameObject, duration, (isOver || isFocused) ? 1f : 0.5f).method = UITweener.Method.EaseInOut;
                }
            }
        }

        void OnSelect(bool isSelected) {
            if (enabled) {
                // Deselecting always removes the hover look; selecting shows it only under the
                // controller scheme.
                if (!isSelected || UICamera.currentScheme == UICamera.ControlScheme.Controller) OnHover(isSelected);
            }
        }

        public void OnFocus(bool isFocused = true) {
            // Repeated calls with the same state return early, so focus-gain notifications and
            // onFocus fire once per change.
            if (this.isFocused == isFocused) return;
            this.isFocused = isFocused;
            if (!isFocused) {
                TweenScale.Begin(tweenTarget.gameObject, duration, mScale).method = UITweener.Method.EaseInOut;
            }
            else {
                // The container is notified and onFocus runs only when a parent container exists.
                if (parentFocus != null) {
                    parentFocus.NotifyFocusGained(this);
                    EventDelegate.Execute(onFocus);
                }
            }
            if (changeAlpha) {
                TweenAlpha.Begin(tweenTarget.gameObject, duration, isFocused ? 1f : 0.5f).method = UITweener.Method.EaseInOut;
            }
            if (focusedSprite != null) {
                focusedSprite.gameObject.SetActive(isFocused);
            }
        }
    }
}
