/*
 * Shows a player's funds as a label, optionally with a pip bar, switching to a lock icon when
 * funds are not in Standard mode. Init fixes the mode once. UpdateFunds writes the new value and,
 * when animated, plays increase or decrease particles. PreviewFunds shows a pending spend on the
 * bar as a damage segment without changing the label. A separate marker can be toggled to show the
 * container is locked for the turn.
 */
using System.Collections;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    [RequireComponent(typeof(UIWidget))]
    public class HudPlayerFundsContainerView : View
    {
        public UISprite fundsIcon;

        public LocalizedLabel fundsLabel;

        public UISprite lockIcon;

        public UIWidget screenParentWidget; //we need that due to special ui condition (static panels inside clipped panels and vice-versa...)

        public ParticleSystem updateIncreaseParticles;

        public ParticleSystem updateDecreaseParticles;

        public GameObject lockedMarker;

		public UnitHealthBarView fundsBar;

		public Color fundBarColor;

        public UIWidget widget {get; private set;}

		HudFundsMode fundsMode;

		/// <summary>
		/// Set after the first Init; later Init calls return early and keep the first mode.
		/// </summary>
		bool initDone = false;

        protected override void Awake()
        {
            base.Awake();
            widget = GetComponent<UIWidget>();
        }

        public void Init(HudFundsMode fundsMode)
        {
            if(initDone)
                return;

            this.fundsMode = fundsMode;
			fundsLabel.localizedText = "0";

			if(fundsBar != null)
				fundsBar.InitUsingExistingWidth(15 * UnitHealthBarView.HP_PER_PIP, 0, fundBarColor);

            initDone = true;
        }

        public void PreviewFunds(int initialAmount, int newAmount)
        {
            if(fundsBar != null)
			{
				// Draws newAmount pips plus a damage segment of (initial − new) pips; from 10 to 7
				// that is 7 pips plus 3 highlighted, each scaled by HP_PER_PIP.
				fundsBar.UpdateHealthBarWithDamage((int)newAmount * UnitHealthBarView.HP_PER_PIP, (int)(initialAmount - newAmount) * UnitHealthBarView.HP_PER_PIP);
			}
        }

        public void UpdateFunds(int initialAmount, int newAmount, bool animate = true)
        {
            // Only Standard shows the amount; Tutorial, Disabled and any other mode hide it behind
            // the lock icon and skip the value update.
            switch (fundsMode)
            {
                case HudFundsMode.Standard:
                    fundsIcon.gameObject.SetActive(true);
                    fundsLabel.gameObject.SetActive(true);
                    lockIcon.gameObject.SetActive(false);
                    // Unity refuses to start coroutines on inactive objects, so an inactive
                    // container keeps its old label.
                    if (gameObject.activeInHierarchy)
                    {
                        StartCoroutine(UpdateFundsCoroutine (initialAmount, newAmount, animate));
                    }
                    break;
                case HudFundsMode.Tutorial:
                case HudFundsMode.Disabled:
                default:
                    fundsIcon.gameObject.SetActive(false);
                    fundsLabel.gameObject.SetActive(false);
                    lockIcon.gameObject.SetActive(true);
                    break;
            }
        }

        IEnumerator UpdateFundsCoroutine(int initialAmount, int newAmount, bool animate)
        {
            // The coroutine never yields before its end, so all of this runs inside the
            // StartCoroutine call.
            fundsLabel.localizedText = newAmount.ToString();
			if(fundsBar != null)
				fundsBar.UpdateHealthBar((int)newAmount * UnitHealthBarView.HP_PER_PIP);
			
            // Particles need both animation and a real change: 5 to 8 plays the increase effect,
            // and 8 to 5 plays the decrease effect.
            if (animate && (initialAmount != newAmount))
			{
                if (newAmount > initialAmount)
                {
                    updateIncreaseParticles.Play();
                }
                else if(newAmount < initialAmount)
                {
                    updateDecreaseParticles.Play();
                }
            }
            yield break;
        }

        public void SetIsLocked(bool locked)
        {
            // lockedMarker is optional; without it, locking does nothing.
            if(lockedMarker != null)
            {
                lockedMarker.SetActive(locked);
            }
        }
    }
}
