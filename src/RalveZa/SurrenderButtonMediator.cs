/*
 * Handles the in-match surrender button. A click shows a yes/no confirmation dialog from the
 * SurrenderDialog prefab and keeps a reference to it. A Yes result ends the match with a game-over
 * command naming the local player's opponent as winner, then dismisses the pause menu. The
 * close-pause-menu signal destroys a dialog that is still open and only then runs its callback.
 */
using System;
using UnityEngine;


namespace RalveZa
{

  public class SurrenderButtonMediator : ListenerMediator
  {
    public GenericConfirmationDialogView spawnedDialog;

    [Inject]
    public SurrenderButtonView view {get;set;}

    [Inject]
    public IPlayerCommandService playerCommandService {get;set;}

    [Inject]
    public ICurrentMatchService currentMatchService { get; set; }

    [Inject]
    public IMatchPlayers matchPlayers { get; set; }

    [Inject]
    public DismissPauseMenuSignal dismissPauseMenuSignal { get; set; }

    [Inject]
    public IMessageService messageService { get; set; }

    [Inject]
    public INavigationService navigationService { get; set; }

    [Inject]
    public ClosePauseMenuDialogSignal closePauseMenuDialogSignal { get; set; }

    protected override void RegisterListeners()
    {
      base.RegisterListeners();

      RegisterListener<InputDetectable>(
        view.m_inputDetectable.inputClickSignal,
        OnButtonClicked
      );

      RegisterListener<Action>(closePauseMenuDialogSignal, OnClosePauseMenuDialog);
    }

    // --------------------------------------------------------------------------------------------
    private void OnButtonClicked(InputDetectable inputDetectable)
    {
      var prefab = Resources.Load<GenericConfirmationDialogView>("Prefabs/UI/SurrenderDialog");

      spawnedDialog = messageService.ShowDialog(
        "CONFIRMATION",
        "CONFIRMATION_BODY",
        OnDialogResult,
        DialogType.YesNo,
        "MATCH_DIALOG_CONTAINER",
        prefab
      );
    }


    private void OnDialogResult(DialogResult dialogResult)
    {
      // Cleared on every result, so a later close request finds no dialog to destroy.
      spawnedDialog = null;

      if (dialogResult == DialogResult.Yes) {
        var match = currentMatchService.currentMatch;
        // The winner is the opponent of the local player, whoever's turn it is (in pass and play,
        // the player in turn).
        var player = matchPlayers.localPlayer;
        var opponent = match.state.playerStates.GetOpponent(player);

        var cmd = playerCommandService.CreatePlayerCommand<GameOverPlayerCommand>();
        // The opponent's id goes into the command together with the PLAYER_QUIT reason.
        cmd.Init(opponent.id, GameOverReason.PLAYER_QUIT);

        playerCommandService.Execute(cmd);

        dismissPauseMenuSignal.Dispatch();
      }
    }


    private void OnClosePauseMenuDialog(Action onClose)
    {
      // When no dialog is open the callback is not invoked, so the caller gets no callback at all.
      if (spawnedDialog != null) {
        UnityEngine.Object.Destroy(spawnedDialog.gameObject);
        spawnedDialog = null;
        onClose();
      }
    }
  }
}
