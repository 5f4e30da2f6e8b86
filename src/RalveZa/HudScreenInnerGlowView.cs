/*
 * Controls a full-screen inner glow with two modes: a plain trigger warning, and an activated HTO
 * state that pulses for a while. Trigger warning calls are ignored while the activated state is
 * on. Awake caches the required widget and animated presentable, then starts hidden.
 */
using System.Collections;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
	[RequireComponent(typeof(UIWidget))]
	[RequireComponent(typeof(AnimatedPresentableView))]
	public class HudScreenInnerGlowView : View
	{
		public UIWidget widget { get; private set; }
		
		public AnimatedPresentableView presentableView { get; private set; }

		private bool htoVisualsActive = false;

		[Range(0f, 20f)] public float htoActivatedPulseDuration = 2f;

		protected override void Awake()
		{
			base.Awake();
			widget = GetComponent<UIWidget>();
			presentableView = GetComponent<AnimatedPresentableView>();
			
			SetHTOActive(false);
		}

		public void SetHTOTriggerWarningActive(bool active)
		{
			// Ignored while the activated visuals are on, so a warning cannot hide them or stop
			// their pulse.
			if (htoVisualsActive) return;
			presentableView.SetVisible(active);

			// Animator parameters are touched only while the presentable's GameObject is active in
			// the hierarchy, and the same guard is used throughout.
			if (presentableView.gameObject.activeInHierarchy)
			{
				presentableView.animator.SetBool("is_pulsing", false);
			}
		}

		public void SetHTOActive(bool active)
		{
			htoVisualsActive = active;
			if (active)
			{
				presentableView.PresentView();
				StartCoroutine(HTOActivatedCoroutine());
			}
			else
			{
				presentableView.HideView(false);

				if (presentableView.gameObject.activeInHierarchy)
				{
					presentableView.animator.SetBool("is_pulsing", false);
				}
			}
		}

		private IEnumerator HTOActivatedCoroutine()
		{
			presentableView.PresentView();
			if (presentableView.gameObject.activeInHierarchy)
			{
				presentableView.animator.SetBool("is_pulsing", true);
			}

			// With the default of 2, the pulse runs for 2 seconds of scaled time before is_pulsing
			// is cleared.
			yield return new WaitForSeconds(htoActivatedPulseDuration);

			if (presentableView.gameObject.activeInHierarchy)
			{
				presentableView.animator.SetBool("is_pulsing", false);
			}
		}
	}
}
