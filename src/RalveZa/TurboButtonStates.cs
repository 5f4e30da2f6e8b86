/*
 * Gives a button press feedback and a set of visual states. Pressing shrinks the container and
 * releasing restores it, and a click can put the button into Waiting with its collider off, either
 * for a while or until another state is set. SetState applies a ButtonState by changing alpha,
 * colliders, a lazily created lock overlay, a lazily loaded waiting indicator and an excited pulse
 * with a blinking overlay. Input listeners are added on enable and removed on disable, and a
 * trigger id component is added a frame after enabling when one is missing.
 */
namespace RalveZa
{
    using System.Collections;

    using strange.extensions.mediation.impl;
    
    using UnityEngine;

    [RequireComponent(typeof(InputDetectable))]
    public class TurboButtonStates : View
    {
        public enum ButtonState
        {
            Transparent = 0,
            Normal = 1,
            Excited = 2,
            Hover = 3,
            Locked = 4,
            Unlocked = 5,
            Waiting = 6
        }

        public GameObject buttonContainer;
        public GameObject excitedOverlay;
        public GameObject lockedOverlayPrefab;
        public GameObject lockedOverlayAnchor;
        public TweenScale excitedPulse;
        /// <summary>
        /// When set, each click shows Waiting and turns off the box collider; disableDuration
        /// controls for how long.
        /// </summary>
        public bool disableWhenPressed;

        private LockedButtonView lockView;
        private GameObject waitingIndicator;
        /// <summary>
        /// True while Waiting is shown; a button re-enabled in this state goes back to Normal.
        /// </summary>
        private bool isWaiting;

        [System.NonSerialized]
        public string unlockLevel;

        /// <summary>
        /// Seconds the button stays in Waiting after a click. A value of 0 keeps it there until
        /// SetState picks another state.
        /// </summary>
        public float disableDuration = 0.5f;

        protected void OnEnable()
        {
            // Resets any press scale left over from before the button was disabled.
            buttonContainer.transform.localScale = Vector3.one;
            CreateTriggerIdIfNeeded();

            if (isWaiting)
            {
                SetState(ButtonState.Normal);
            }

            InputDetectable inputDetectable = GetComponent<InputDetectable>();
            inputDetectable.inputDownSignal.AddListener(OnDown);
            inputDetectable.inputReleaseSignal.AddListener(OnRelease);
            inputDetectable.inputClickSignal.AddListener(OnClicked);
        }

        protected void OnDisable()
        {
            InputDetectable inputDetectable = GetComponent<InputDetectable>();
            inputDetectable.inputDownSignal.RemoveListener(OnDown);
            inputDetectable.inputReleaseSignal.RemoveListener(OnRelease);
            inputDetectable.inputClickSignal.RemoveListener(OnClicked);
        }

        void CreateTriggerIdIfNeeded()
        {
            TriggerIDComponent triggerIdComp = GetComponent<TriggerIDComponent>();
            if (triggerIdComp == null)
                StartCoroutine(WaitThenAddId());
        }

        /// <summary>
        /// Adds the id a frame later and names it after the game object.
        /// </summary>
        IEnumerator WaitThenAddId()
        {
            yield return null;
            TriggerIDComponent newId = gameObject.AddComponent<TriggerIDComponent>();
            newId.Init(gameObject.name, gameObject);
        }

        void OnDown(InputDetectable input)
        {
            // Shrinks to 90% in x and y over 0.03 s; release scales back over 0.04 s.
            buttonContainer.transform.scaleTo(0.03f, new Vector3(0.9f, 0.9f, 1.0f));
        }

        void OnRelease(InputDetectable input)
        {
            buttonContainer.transform.scaleTo(0.04f, Vector3.one);
        }

        void OnClicked(InputDetectable input)
        {
            if (disableWhenPressed)
            {
                if (disableDuration == 0)
                {
                    SetState(ButtonState.Waiting);
                    SetCollisionEnabled(false);
                }
                else
                    StartCoroutine(DisableTemporarily(disableDuration));
            }
        }

        private void SetCollisionEnabled(bool enabled)
        {
            // Only a BoxCollider is changed here; other collider types are left as they are.
            BoxCollider b = GetComponent<BoxCollider>();
            if (b != null)
                b.enabled = enabled;
        }

        IEnumerator DisableTemporarily(float duration)
        {
            SetState(ButtonState.Waiting);
            SetCollisionEnabled(false);
            yield return new WaitForSeconds(duration);
            SetState(ButtonState.Normal);
            SetCollisionEnabled(true);
        }

        /// <summary>
        /// Ignored while the button is inactive in the hierarchy; SetStateGraphics applies a state
        /// regardless.
        /// </summary>
        public void SetState(ButtonState state)
        {
            if (gameObject.activeInHierarchy)
            {
                SetStateGraphics(state);
            }
        }

        /// <summary>
        /// Applies a state in passes: alpha, then the Normal pulse, then lock and collider
        /// handling, then the waiting indicator, then the excited effect. Later passes can override
        /// earlier ones; for example, Waiting first sets alpha to 1 and then to 0.6.
        /// </summary>
        public void SetStateGraphics(ButtonState state)
        {
            UIWidget widget = buttonContainer.GetComponent<UIWidget>();
            if (state == ButtonState.Transparent)
            {
                widget.alpha = 0.5f;
                if (excitedPulse != null)
                {
                    excitedPulse.enabled = false;
                }
            }
            else
            {
                widget.alpha = 1f;
            }

            // Normal plays the pulse once instead of looping.
            if (state == ButtonState.Normal && excitedPulse != null)
            {
                excitedPulse.style = UITweener.Style.Once;
                excitedPulse.enabled = true;
            }

            // Unlocked with an existing overlay starts its unlock animation and gives input back
            // to the button while the overlay anchor stays active. Without an overlay, Unlocked
            // falls through to the general branch below.
            if (state == ButtonState.Unlocked && lockView != null)
            {
                if (lockView.unlockAnimator != null)
                {
                    lockView.unlockAnimator.enabled = true;
                }

                Collider buttonCollider = this.GetComponent<Collider>();
                if (buttonCollider != null)
                {
                    buttonCollider.enabled = true;
                }

                Collider lockColider = lockView.GetComponent<Collider>();
                if (lockColider != null)
                {
                    lockColider.enabled = false;
                }
            }
            else if (state == ButtonState.Locked)
            {
                // The overlay is created once and sized to the anchor widget; later Locked calls
                // reuse it.
                if (lockedOverlayAnchor != null && lockedOverlayPrefab != null)
                {
                    lockedOverlayAnchor.gameObject.SetActive(true);

                    if (lockView == null)
                    {
                        UIWidget lockWidget = lockedOverlayAnchor.GetComponent<UIWidget>();
                        GameObject go = NGUITools.AddChild(lockedOverlayAnchor, lockedOverlayPrefab);
                        lockView = go.GetComponent<LockedButtonView>();
                        lockView.lockWidget.SetDimensions(lockWidget.width, lockWidget.height);
                    }
                }

                // While locked, the lock overlay's collider takes input instead of the button's.
                Collider buttonCollider = this.GetComponent<Collider>();
                if (buttonCollider != null)
                {
                    buttonCollider.enabled = false;
                }

                // lockView is still null when the anchor or prefab is missing and Locked was never
                // applied with them, and no lock collider is then enabled.
                Collider lockColider = lockView != null ? lockView.GetComponent<Collider>() : null;
                if (lockColider != null)
                {
                    lockColider.enabled = true;
                }
            }
            else
            {
                Collider buttonCollider = this.GetComponent<Collider>();
                if (buttonCollider != null)
                {
                    // A button whose spam prevention reports itself disabled keeps its collider
                    // off.
                    ButtonSpamPrevention buttonSpam = this.GetComponent<ButtonSpamPrevention>();
                    if (buttonSpam != null)
                    {
                        if (!buttonSpam.IsDisabled())
                        {
                            buttonCollider.enabled = true;
                        }
                    }
                    else
                    {
                        buttonCollider.enabled = true;
                    }
                }

                if (lockedOverlayAnchor != null)
                {
                    lockedOverlayAnchor.gameObject.SetActive(false);
                }
            }

            if (state == ButtonState.Waiting)
            {
                // The indicator is loaded from Resources and created only once, as a child of the
                // button.
                if (waitingIndicator == null)
                {
                    GameObject waitingIndicatorPrefab = Resources.Load("Prefabs/UI/WaitingIndicator") as GameObject;
                    waitingIndicator = NGUITools.AddChild(this.gameObject, waitingIndicatorPrefab);
                }

                waitingIndicator.SetActive(true);
                widget.alpha = 0.6f;
                isWaiting = true;
            }
            else
            {
                if (waitingIndicator != null)
                {
                    waitingIndicator.SetActive(false);
                }

                isWaiting = false;

                // Transparent keeps the 0.5 alpha set earlier.
                if (state != ButtonState.Transparent)
                {
                    widget.alpha = 1f;
                }
            }

            if (state == ButtonState.Excited)
            {
                bool createdExcitedState = CreateExcitedStateIfNeeded();
                // When the pulse cannot be built, Excited changes nothing more.
                if (createdExcitedState)
                {
                    StartCoroutine("ExcitedPulse");
                    excitedPulse.style = UITweener.Style.Loop;
                    excitedPulse.enabled = true;
                }
            }
            else
            {
                // Any state other than Excited stops the blinking and hides the overlay.
                StopCoroutine("ExcitedPulse");
                if (excitedOverlay != null)
                {
                    excitedOverlay.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Blinks the overlay in a 1.25 s cycle, 0.75 s hidden and 0.5 s shown, until stopped by
        /// name.
        /// </summary>
        IEnumerator ExcitedPulse()
        {
            while (true)
            {
                excitedOverlay.SetActive(false);
                yield return new WaitForSeconds(0.75f);
                excitedOverlay.SetActive(true);
                yield return new WaitForSeconds(0.5f);
            }
        }

        /// <summary>
        /// Returns true when both the pulse and the overlay exist afterwards. A missing pulse is
        /// built as a 0.3 s ease-in-out ping-pong scale to 1.1, which needs a UIWidget on the
        /// container; without one, false is returned before any overlay is made. A missing overlay
        /// becomes a new empty child of the container.
        /// </summary>
        private bool CreateExcitedStateIfNeeded()
        {
            if (excitedPulse == null)
            {
                UIWidget widget = buttonContainer.GetComponent<UIWidget>();
                if (widget != null)
                {
                    // need to add pulse and overlay.
                    excitedPulse = TweenScale.Begin(buttonContainer, 0.3f, new Vector3(1.1f, 1.1f, 1.1f));
                    excitedPulse.style = UITweener.Style.PingPong;
                    excitedPulse.method = UITweener.Method.EaseInOut;
                    excitedPulse.PlayForward();
                }
                else
                {
                    // lacking a good baseline scale.
                    return false;
                }
            }

            if (excitedOverlay == null)
            {
                GameObject excitedOverlayPrefab = new GameObject();
                excitedOverlay = NGUITools.AddChild(buttonContainer, excitedOverlayPrefab);
            }

            return true;
        }
    }
}
