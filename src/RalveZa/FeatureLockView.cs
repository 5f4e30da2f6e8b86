/*
 * Shows and animates the lock overlay of one feature button in its Locked, ReadyToUnlock,
 * Acknowledged or Unlocked state. The overlay prefab is created lazily under the anchor on first
 * access to lockView, sized to the anchor widget. Each state is passed on to the lockable and
 * mapped to Animator bools and collider toggles. FeatureLockMediator decides which state to set.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
	public class FeatureLockView : View
	{
		public InputDetectable featureLockInput;
		public GameObject lockedOverlayPrefab;
		public GameObject lockedOverlayAnchor;

		private LockedButtonView _lockView;
		public LockedButtonView lockView
		{
			get
			{
				// The first access creates the overlay as a child of the anchor and matches its
				// lock widget to the anchor widget's width and height. Any later access reuses it.
				if (_lockView == null)
				{
					UIWidget widget = lockedOverlayAnchor.GetComponent<UIWidget> ();
					var overlay = NGUITools.AddChild (lockedOverlayAnchor, lockedOverlayPrefab);
                    NGUITools.AdjustDepth (overlay, 1000, true);
					_lockView = overlay.GetComponent<LockedButtonView>();
					_lockView.lockWidget.SetDimensions (widget.width, widget.height);
				}

				return _lockView;
			}
		}
		public bool skipContextualLevelDialog = false;
		public FeatureLockState lockState = FeatureLockState.Locked;
		public ILockable lockable;
		private BasicButtonView _button;

		protected override void Awake()
		{
			// When no lockable is assigned, it falls back to the BasicButtonView on this object.
			// This is done before base.Awake, so it is in place by the time the mediator runs.
			if (lockable == null)
			{
				lockable = button;
			}

			base.Awake ();
		}

		public void SetLockState(FeatureLockState state)
		{
			lockState = state;

			if (lockable != null)
			{
				lockable.SetLockState (lockState);
			}

			// Touching lockView here guarantees the overlay exists before any state method reads
			// its animator.
			NGUITools.AdjustDepth (lockView.gameObject, 1000, true);
			switch (lockState)
			{
				case FeatureLockState.ReadyToUnlock:
					ReadyToUnlock ();
					break;
				case FeatureLockState.Locked:
					Lock ();
					break;
				case FeatureLockState.Acknowledged:
					Acknowledge ();
					break;
				case FeatureLockState.Unlocked:
					Unlock ();
					break;
			}
		}

		private void OnUnlockEnded(AnimationDetectable ad)
		{
			lockView.unlockAnimator.animationEndedSignal.RemoveListener (OnUnlockEnded);
		}

		private void Lock()
		{
			// The anchor is reactivated only when both the anchor and the prefab are assigned.
			if (lockedOverlayAnchor != null && lockedOverlayPrefab != null)
			{
				lockedOverlayAnchor.gameObject.SetActive (true);
			}

			if(lockView.unlockAnimator != null)
			{
				// All three bools are cleared and "unlock_locked" is replayed from time zero on
				// layer 0, so a lock set again after another state restarts from the locked pose.
				lockView.unlockAnimator.animator.SetBool("is_acknowledged", false);
				lockView.unlockAnimator.animator.SetBool("is_ready_to_unlock", false);
				lockView.unlockAnimator.animator.SetBool("is_fully_unlocked", false);
				lockView.unlockAnimator.animator.Play ("unlock_locked", 0, 0.0f);
			}
		}

		private void ReadyToUnlock()
		{
			if (lockView.unlockAnimator != null)
			{
				lockView.unlockAnimator.animator.enabled = true;
				lockView.unlockAnimator.animator.SetBool("is_acknowledged", false);
				lockView.unlockAnimator.animator.SetBool("is_ready_to_unlock", true);
				lockView.unlockAnimator.animator.SetBool("is_fully_unlocked", false);
			}

			// The collider on the input object is enabled so that the mediator's click handler can
			// receive the acknowledge click.
			Collider collider = featureLockInput.GetComponent<Collider> ();
			if (collider != null)
			{
				collider.enabled = true;
			}
		}

		private void Acknowledge()
		{
			if (lockView.unlockAnimator != null)
			{
				lockView.unlockAnimator.animator.enabled = true;
				// is_ready_to_unlock is not cleared here, so it keeps the value the ReadyToUnlock
				// state set.
				lockView.unlockAnimator.animator.SetBool("is_acknowledged", true);
				lockView.unlockAnimator.animator.SetBool("is_fully_unlocked", false);
			}
		}

		private void Unlock()
		{
			if (lockView.unlockAnimator != null)
			{
				lockView.unlockAnimator.animator.enabled = true;
				lockView.unlockAnimator.animator.SetBool("is_fully_unlocked", true);
			}

			// This collider is looked up on the overlay object, not on featureLockInput.
			Collider collider = lockView.GetComponent<Collider> ();
			if (collider != null)
			{
				collider.enabled = false;
			}
		}
		public BasicButtonView button
		{
			get
			{
				// Cached after the first GetComponent lookup; it stays null if the object has no
				// BasicButtonView.
				if (_button == null)
				{
					_button = GetComponent<BasicButtonView> ();
				}

				return _button;
			}
		}
	}
}
