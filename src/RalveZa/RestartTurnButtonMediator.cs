/*
 * Asks for confirmation before restarting the turn. A click spawns a yes/no dialog with restart
 * button keys, and Yes dismisses the pause menu and then dispatches the restart signal. On the
 * close-dialog signal it destroys an open dialog and calls the given action, which tells the pause
 * menu the press was used; with no dialog open it does nothing.
 */
using UnityEngine;
using System;

namespace RalveZa
{
	public class RestartTurnButtonMediator : ListenerMediator
	{
		public GenericConfirmationDialogView spawnedDialog;

		[Inject]
		public RestartTurnButtonView view { get; set; }

		[Inject]
		public IMessageService messageService { get; set; }

		[Inject]
		public RestartTurnSignal restartTurnSignal { get; set; }

		[Inject]
		public DismissPauseMenuSignal dismissPauseMenuSignal { get; set; }

		[Inject]
		public ClosePauseMenuDialogSignal closePauseMenuDialogSignal { get; set; }

		protected override void RegisterListeners()
		{
			base.RegisterListeners();

			RegisterListener(view.inputDetectable.inputClickSignal, OnRestartTurnClicked);
			RegisterListener(closePauseMenuDialogSignal, OnClosePauseMenuDialog);
		}

		private void OnRestartTurnClicked(InputDetectable inputDetectable)
		{
			var prefab = Resources.Load<GenericConfirmationDialogView>("Prefabs/UI/ConfirmationDialog");
			GameObjectUtil.SetLayerRecursive(prefab.gameObject, gameObject.layer);

			spawnedDialog = messageService.ShowDialog("TURN_RESTART", "CONFIRMATION_BODY", OnTurnRestartDialogResult, DialogType.YesNo, "MATCH_DIALOG_CONTAINER", prefab);
			spawnedDialog.SetButtonKeys("RESTART_YES", "RESTART_NO");
		}

		private void OnTurnRestartDialogResult(DialogResult dialogResult)
		{
			// Cleared on any result so the close signal won't later destroy a dialog that has
			// already answered.
			spawnedDialog = null;

			if (dialogResult == DialogResult.Yes)
			{
				dismissPauseMenuSignal.Dispatch();
				restartTurnSignal.Dispatch();
			}
		}

		private void OnClosePauseMenuDialog(Action onClose)
		{
			if (spawnedDialog != null)
			{
				GameObject.Destroy(spawnedDialog.gameObject);
				spawnedDialog = null;
				onClose();
			}
		}

	}
}
