/*
 * Drives a feature-lock overlay from the feature locking service. Once config is ready, a
 * coroutine waits for the view's lockable to report a lock id, sets the Locked state, then asks
 * the service whether that id is unlocked or also acknowledged. Clicks then either acknowledge a
 * ready unlock or show a dialog naming the unlock level. Every state change goes through
 * SetObjectState, which can swap Locked for Unlocked when GameProperties.skipFeatureLocks is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace RalveZa
{
	public class FeatureLockMediator : ListenerMediator
	{
		[Inject] public FeatureLockView view { get; set; }
		[Inject] public IInventoryService inventoryService { get; set; }
		[Inject] public IFeatureLockingService featureLockingService { get; set; }
		[Inject] public IExperienceDataProvider experienceData { get; set; }
		[Inject] public INavigationService navigationService { get; set; }

		protected override void RegisterListeners()
		{
			base.RegisterListeners();

			RegisterListener<InputDetectable> (view.featureLockInput.inputClickSignal, OnFeatureLockClicked);
		}

		protected override void OnConfigReady()
		{
			base.OnConfigReady ();

			// Unity cannot start a coroutine on an inactive object, so an inactive lock gets no
			// initial state here.
			if (gameObject.activeInHierarchy)
			{
				StartCoroutine (SetStateCoroutine ());
			}
		}

		private IEnumerator SetStateCoroutine()
		{
			// Yields one frame per pass, logging a warning each frame, until a lockable with a
			// non-empty lock id exists; the service queries below need that id.
			while (view.lockable == null || string.IsNullOrEmpty(view.lockable.GetLockId ()))
			{
				Logger.Warn ("Feature lockable view doesn't exist yet");
				yield return null;
			}

			// Locked is applied first, so a feature the service reports as neither unlocked nor
			// acknowledged simply stays locked.
			SetObjectState (FeatureLockState.Locked);
			ProcessStateChange ();
		}

		private void OnFeatureLockClicked(InputDetectable input)
		{
			// Clicks in the Acknowledged or Unlocked state do nothing.
			if (view.lockState == FeatureLockState.ReadyToUnlock)
			{
				Acknowledge ();
			}
			else if (view.lockState == FeatureLockState.Locked)
			{
				if (!view.skipContextualLevelDialog)
				{
					DisplayContextualPopup ();
				}
			}
		}

		private void DisplayContextualPopup()
		{
			// The alignment is chosen from the lock widget's world position. For example, a widget
			// at (0.4, -0.5) gets Top, Left and Horizontal; one at (-0.2, 0.1) gets Bottom, Right
			// and Vertical.
			navigationService.PerformNavigationOperation<ContextualDialogView> ( new UINavigationInfo ( UINavigationOperationType.PUSH, ViewId.CONTEXTUAL_DIALOG, true ) ).Then( new System.Action<ContextualDialogView>( delegate(ContextualDialogView dialog)
			{
				// Default
				DialogAlignment alignment = new DialogAlignment(DialogVerticalAlignment.Bottom, DialogHorizontalAlignment.Right, DialogDirectionAlignment.Horizontal);

				UIWidget lockView = view.lockView.lockWidget;

				// Middle height
				if (lockView.transform.position.y < 0.25f && lockView.transform.position.y > -0.25f)
				{
					alignment.directionAlignment = DialogDirectionAlignment.Vertical;
				}
				// Lower
				else if (lockView.transform.position.y <= -0.25f)
				{
					alignment.verticalAlignment = DialogVerticalAlignment.Top;
				}

				// Right position
				if (lockView.transform.position.x > 0.0f)
				{
					alignment.horizontalAlignment = DialogHorizontalAlignment.Left;
				}

				dialog.Init(lockView, alignment, 900, 500);
				dialog.SetDescription ("UNLOCK_AT_LEVEL", experienceData.LevelForFeatureUnlock (view.lockable.GetLockId ()));
			}));
		}

		private void Acknowledge()
		{
			// The view state is set before the service is told, so the visuals change even if the
			// service call does not complete.
			SetObjectState (FeatureLockState.Acknowledged);
			featureLockingService.AcknowledgeUnlock (view.lockable.GetLockId (), null);
		}

		private void ProcessStateChange()
		{
			if (view.lockable == null || string.IsNullOrEmpty(view.lockable.GetLockId ()))
			{
				Logger.Warn ("Feature lockable view doesn't exist yet");
				return;
			}

			// Acknowledged is checked first because an acknowledged feature is presumably also
			// unlocked, and it must end up fully Unlocked rather than ReadyToUnlock.
			if (featureLockingService.IsUnlockedAndAcknowledged (view.lockable.GetLockId ()))
			{
				Logger.Log ("Feature acknowledged item tag matched: " + view.lockable.GetLockId (), GameLoggerLevel.FEATURE_UNLOCK);
				SetObjectState (FeatureLockState.Unlocked);
			}
			else if (featureLockingService.IsUnlocked (view.lockable.GetLockId ()))
			{
				Logger.Log ("Feature unlock item tag matched: " + view.lockable.GetLockId (), GameLoggerLevel.FEATURE_UNLOCK);
				SetObjectState (FeatureLockState.ReadyToUnlock);
			}
		}

		private void SetObjectState (FeatureLockState lockState)
		{
			// The requested state is always applied first, so with skipFeatureLocks set, a Locked
			// request runs the Locked visuals and then the Unlocked ones immediately afterwards.
			view.SetLockState (lockState);

			if (GameProperties.skipFeatureLocks && lockState == FeatureLockState.Locked)
			{
				view.SetLockState (FeatureLockState.Unlocked);
				return;
			}
		}

	}
}
