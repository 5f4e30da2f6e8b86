/*
 * Drives an island's Animator from its button and from campaign node state. Awake subscribes to
 * the button's press and release signals, which toggle the "is_pressed" bool, and OnDestroy
 * removes the same listeners. SetState clears both state bools and then sets "is_locked" only for
 * Locked, so "is_under_attack" always ends false.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
	public class CampaignMapIslandView : View
	{
		public BasicButtonView button;
		public Animator islandStateAnimator;
		public CameraShot cameraShot;

		protected override void Awake()
		{
			base.Awake();
			button.onPressedSignal.AddListener(OnPressed);
			button.onReleasedSignal.AddListener(OnReleased);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			button.onPressedSignal.RemoveListener(OnPressed);
			button.onReleasedSignal.RemoveListener(OnReleased);
		}

		void OnPressed(BasicButtonView button)
		{
			islandStateAnimator.SetBool("is_pressed", true);
		}

		void OnReleased(BasicButtonView button)
		{
			islandStateAnimator.SetBool("is_pressed", false);
		}

		public void SetState(CampaignNodeViewState nodeViewState)
		{
			islandStateAnimator.SetBool("is_locked", false);
			islandStateAnimator.SetBool("is_under_attack", false);

			switch (nodeViewState)
			{
				case CampaignNodeViewState.Locked:
					islandStateAnimator.SetBool("is_locked", true);
					break;
			}
		}
	}
}
