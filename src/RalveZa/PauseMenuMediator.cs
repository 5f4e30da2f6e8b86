/*
 * Opens and closes the in-match pause menu in response to clicks on the view and to toggle,
 * dismiss and info-bar signals. Every open and close goes through SetMenuActive, which also sets
 * or reverts the speech bubble. A toggle closes at most one layer per press: first a dialog owned
 * by a listener of closePauseMenuDialogSignal, then this mediator's own HQ confirmation dialog,
 * and only then the menu itself. Answering Yes in the HQ dialog dispatches the exit-match signal.
 */
using UnityEngine;

namespace RalveZa
{
    public class PauseMenuMediator : ListenerMediator
    {
		private GenericConfirmationDialogView spawnedDialog;

		[Inject]
		public PauseMenuView view { get; set; }

		[Inject]
		public IAudioService audioService{ get; set; }

		[Inject]
		public ExitMatchSignal exitMatchSignal { get; set; }

		[Inject]
		public SetInfoBarVisibilitySignal setInfoBarVisibilitySignal{ get; set; }

		[Inject]
		public DismissPauseMenuSignal dismissPauseMenuSignal { get; set; }

		[Inject]
		public TogglePauseMenuSignal togglePauseMenuSignal{ get; set; }

		[Inject]
		public ClosePauseMenuDialogSignal closePauseMenuDialogSignal { get; set; }

		[Inject]
		public IMessageService messageService { get; set; }

		[Inject]
		public BrickSetSpeechSignal brickSetSpeechSignal { get; set; }

		[Inject]
		public BrickClearSpeechSignal brickClearSpeechSignal { get; set; }

		[Inject]
		public RestartTurnSignal restartTurnSignal { get; set; }

        /// <summary>
        /// Fetched on the first toggle and cached in a static field, so every instance of this
        /// mediator shares it.
        /// </summary>
        private static AudioInfoVO audioInfo;

		protected override void RegisterListeners()
        {
            base.RegisterListeners();

			RegisterListener(view.darkPlaneInputDetectable.inputClickSignal, OnCloseMenu);
			RegisterListener(view.hqInputDetectable.inputClickSignal, OnGotoHQ);
			RegisterListener(view.graphicsSettingsInputDetectable.inputClickSignal, OnGraphicsSettings);

			RegisterListener(setInfoBarVisibilitySignal, OnInfoBarVisibilityChanged);
			RegisterListener(dismissPauseMenuSignal, OnDismissPauseMenu);
			RegisterListener(togglePauseMenuSignal, OnToggleMenu);
        }

		private void OnInfoBarVisibilityChanged(InfoBarVisibilityFlags flags)
		{
			// True only when the flags contain every bit of ActionOrBack.
			var shouldDismissMenu = (flags & InfoBarVisibilityFlags.ActionOrBack) == InfoBarVisibilityFlags.ActionOrBack;

			if (!shouldDismissMenu && view.isOpen)
			{
				// hide pause menu to prevent navigation away from menu during a battle
				SetMenuActive(false);
			}
		}

		private void OnDismissPauseMenu()
		{
			if (view.isOpen)
			{
				SetMenuActive(false);
			}
        }

        private void OnCloseMenu(InputDetectable input)
        {
            if (view.isOpen)
            {
				SetMenuActive(false);
            }
        }

        private void OnToggleMenu()
        {
            audioService.PlayFX(audioInfo ?? (audioInfo = audioService.GetAudioInfo(-515742022)));

			bool didClose = false;

			// didClose is read right after Dispatch, so it counts only if a listener invokes the
			// action during dispatch, as RestartTurnButtonMediator does after destroying its
			// dialog.
			closePauseMenuDialogSignal.Dispatch(() => didClose = true);

			if (didClose)
			{
				return;
			}

			// Toggling while the HQ dialog is open destroys that dialog and leaves the menu state
			// unchanged.
			if(spawnedDialog != null)
			{
				GameObject.Destroy(spawnedDialog.gameObject);
				spawnedDialog = null;
			} 
			else
			{
				SetMenuActive(!view.isOpen);
			}
        }

        private void OnToggleMenu(InputDetectable input)
        {
            OnToggleMenu();
        }

		private void OnGotoHQ(InputDetectable input)
        {
			var prefab = Resources.Load<GenericConfirmationDialogView>("Prefabs/UI/ConfirmationDialog");
			// Sets the loaded prefab to this mediator's layer before handing it to the message
			// service.
			GameObjectUtil.SetLayerRecursive(prefab.gameObject, gameObject.layer);

			spawnedDialog = messageService.ShowDialog("CONFIRMATION", "CONFIRMATION_BODY", OnDialogResult, DialogType.YesNo, "MATCH_DIALOG_CONTAINER", prefab);
        }

		private void OnDialogResult(DialogResult dialogResult)
		{
			// Cleared first so a later toggle doesn't try to destroy a dialog that has already
			// closed.
			spawnedDialog = null;

			if (dialogResult == DialogResult.Yes)
			{
				exitMatchSignal.Dispatch(new ExitMatchSignalParams(ExitMatchReason.MatchBackButton));
			}
		}

		private void OnGraphicsSettings(InputDetectable input)
		{
			// Closes the menu before showing graphics settings; opening the menu again deactivates
			// that object.
			SetMenuActive(false);
			view.matchGraphicsSettingsGo.SetActive(true);
		}

		private void SetMenuActive(bool active)
		{
			if (active)
			{
				brickSetSpeechSignal.Dispatch(new BrickSpeechParams(Localization.Get("PAUSED"), 99999));
				view.ActivatePauseMenu();
			}
			else
			{
				brickClearSpeechSignal.Dispatch(BrickClearSpeechType.RevertToPrevious);
				view.DismissPauseMenu();
			}
		}
    }
}
