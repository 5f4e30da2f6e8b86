/*
 * Shows a player's HQ health as a coloured fill bar with a numeric label, or as a lock icon when
 * HQ health bars are disabled. Init stores the enabled flag and max hp and tints the bar parts
 * from the player colour. UpdateHealth either snaps the fill or plays the "changed" animator state
 * and waits for it to finish. The label updates only afterwards. The fill geometry is handed to
 * HudPlayerHealthBarFillController, which writes the anchor each frame.
 */
using System.Collections;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
	[RequireComponent(typeof(UIWidget))]
	public class HudPlayerHealthBarView : View
	{
		public LocalizedLabel amountLabel;
		public UISprite lockIcon;
		public UIWidget barFillWidget;
		public HudPlayerHealthBarFillController barFillController;
		public UIWidget amountScreenWidget;
		public ParticleSystem amountScreenUpdateParticles;
		public Animator barContentAnimator;

		/// <summary>
		/// Lower clamp for the fill fraction, so a low but non-zero value still shows a visible
		/// sliver.
		/// </summary>
		public float minFill;

		public bool mirrorBehavior = true;

		public float darkColorMultiplier = 0.7f;
		public float brightColorMultiplier = 1.3f;

		public UIWidget[] darkBarParts;
		public UIWidget[] brightBarParts;

		private bool healthBarEnabled = false;

		/// <summary>
		/// Divisor for fill fractions; stays 100 until Init supplies the HQ maximum.
		/// </summary>
		private int maxHp = 100;

		public UIWidget widget { get; private set; }

		protected override void Awake()
		{
			base.Awake();
			widget = GetComponent<UIWidget>();

			amountLabel.gameObject.SetActive(true);
			lockIcon.gameObject.SetActive(false);
		}

		public void Init(bool hqHealthBarsEnabled, int hqMaxHp, Color playerColor)
		{
			healthBarEnabled = hqHealthBarsEnabled;
			maxHp = hqMaxHp;
			AdaptPlayerColor(playerColor);
		}

		private void AdaptPlayerColor(Color playerColor)
		{
			// Color times float scales all four components, alpha included.
			var darkColor = playerColor * darkColorMultiplier;
			var brightColor = playerColor * brightColorMultiplier;

			foreach (var darkPart in darkBarParts)
			{
				darkPart.color = darkColor;
			}

			foreach (var brightPart in brightBarParts)
			{
				brightPart.color = brightColor;
			}
		}

		public void SetShutterState(bool opened)
		{
			// When disabled, the shutter is forced closed whatever was requested.
			if(healthBarEnabled)
			{
				barContentAnimator.SetBool("is_open", opened);
			} 
			else 
			{
				barContentAnimator.SetBool("is_open", false);
			}
		}

		public void UpdateHealth(int initialHealth, int newHealth, bool animate = true)
		{
			if(healthBarEnabled)
			{
				amountLabel.gameObject.SetActive(true);
				lockIcon.gameObject.SetActive(false);
				StartCoroutine(UpdateHealthBarAnim(initialHealth, newHealth, animate));
			}
			else
			{
				amountLabel.gameObject.SetActive(false);
				lockIcon.gameObject.SetActive(true);
			}
		}

		IEnumerator UpdateHealthBarAnim(int initialHealth, int newHealth, bool animate)
		{
			// With maxHp 200, 150 hp gives 0.75; 0 hp gives minFill instead of 0.
			float prevFillPrecentage = Mathf.Clamp(initialHealth/(float)maxHp, minFill, 1);
			float fillPercentage = Mathf.Clamp(newHealth/(float)maxHp, minFill, 1);

			// Mirrored bars store complemented fills because the controller writes 1 − fill; this
			// lands on the same anchor values the snap branch sets directly.
			barFillController.startFill = mirrorBehavior ? 1f - prevFillPrecentage : prevFillPrecentage;
			barFillController.targetFill = mirrorBehavior ? 1f - fillPercentage : fillPercentage;
			// At progress 1 the controller places the edge at the target fill until the animation
			// changes progress.
			barFillController.progress = 1f;

			// Nothing changed: set the anchor directly and refresh child anchors so the bar is
			// correct without playing the animation.
			if (initialHealth == newHealth)
			{
				if(mirrorBehavior)
				{
					barFillWidget.rightAnchor.relative = fillPercentage;
				}
				else
				{
					barFillWidget.leftAnchor.relative = 1f - fillPercentage;
				}
				GUIUtils.UpdateAnchorsInAllChildren(barFillWidget.gameObject);
			}
			else
			{
				barFillController.mirrored = mirrorBehavior;
				// Restart "changed" from its first frame, wait until the animator has entered it
				// (this can take a frame), then wait until it leaves.
				barContentAnimator.Play("changed", 0, 0f);
				while (! barContentAnimator.GetCurrentAnimatorStateInfo(0).IsName("changed"))
				{
					yield return null;
				}

				while (barContentAnimator.GetCurrentAnimatorStateInfo(0).IsName("changed"))
				{
					yield return null;
				}
			}

			// The label and particles update only after any fill animation has finished.
			UpdateAmountScreenAnim(initialHealth, newHealth, animate);

			// The fill hides entirely at 0, which happens only if minFill is 0 or less.
			barFillWidget.alpha = fillPercentage > 0 ? 1 : 0;
		}

		private void UpdateAmountScreenAnim(int initialHealth, int newHealth, bool animate)
		{
			if(animate && initialHealth != newHealth)
			{
				amountScreenUpdateParticles.Play();
			}

			amountLabel.localizedText = newHealth.ToString();
		}
	}
}
