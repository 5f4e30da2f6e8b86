/*
 * Drives the end-turn brick for the local player. It listens for taps on the brick or its end-turn
 * button, for turn, command and laser damage signals, and for match timer signals, then calls
 * BrickAsEndTurnView and dispatches signals of its own. A tap ends the turn at once when no units
 * can still move or the view is already confirming; otherwise it arms a confirmation that a second
 * tap completes. currentLaserDamage is shared between the damage handler, the show-end-turn
 * handler and both turn-ending paths, which reset it to zero. Several handlers compare the current
 * player's id with the local player's id, so the brick is shown or filled in only during the local
 * player's turn.
 */
using System.Collections;
using RalveZa.EntitySelectionSystem;
using UnityEngine;

namespace RalveZa
{
public class BrickAsEndTurnMediator : ListenerMediator
{
    #region Dependency Injection

    [Inject] public BrickAsEndTurnView view { get; set; }

    [Inject] public BrickTappedSignal brickTappedSignal { get; set; }
    [Inject] public EndTurnSignal endTurnSignal { get; set; }
    [Inject] public ICurrentMatchService currentMatchService { get; set; }

    [Inject] public TileSelectedSignal tileSelectedSignal { get; set; }
    [Inject] public BrickShowEndTurnSignal brickShowEndTurnSignal { get; set; }
    [Inject] public BrickShowLaserDamageSignal brickShowLaserDamage { get; set; }
    [Inject] public BrickSetClickableSignal brickSetClickableSignal { get; set; }
    [Inject] public BrickSetVisibilitySignal brickSetVisibilitySignal { get; set; }

    [Inject] public IStateMachine<BattleFlowBlackboard> battleFlowStateMachine { get; set; }

    [Inject] public IMatchPlayers matchPlayers { get; set; }

    [Inject] public BrickMatchTimerStartedSignal brickMatchTimerStartedSignal { get; set; }
    [Inject] public BrickMatchTimerEndedSignal brickMatchTimerEndedSignal { get; set; }
    [Inject] public BrickMatchTimerUpdatedSignal brickMatchTimerUpdatedSignal { get; set;  }

    [Inject] public VisualCommandStartSignal visualCommandStartSignal { get; set; }
    [Inject] public VisualCommandCompleteSignal commandExecutedSignal { get; set; }
    [Inject] public AllUnitsMovedSignal allUnitsMovedSignal { get; set; }
    [Inject] public StartNewTurnSequenceCompleteSignal startNewTurnSequenceCompleteSignal { get; set; }
    [Inject] public SpotlightOverlaySetVisibilitySignal spotlightOverlaySetVisibilitySignal { get; set; }
    [Inject] public EndTurnButtonPressedSignal endTurnButtonPressedSignal { get; set; }

    [Inject] public EndTurnButtonSetLockedSignal endTurnButtonSetLockedSignal { get; set; }
    [Inject] public UnitActionSystemController unitActionSystemController { get; set; }

    #endregion

    /// <summary>
    /// Last laser damage reported. It is stored even when it arrives on another player's turn, so
    /// OnShowEndTurn can show it later, and it is zeroed whenever the turn ends or times out.
    /// </summary>
    private int currentLaserDamage;

    protected override void RegisterListeners()
    {
        base.RegisterListeners();

        // action buttons
        RegisterListener(brickTappedSignal, OnBrickTapped);
        RegisterListener<TileModel>(tileSelectedSignal, OnTileSelected);
        RegisterListener(brickShowEndTurnSignal, OnShowEndTurn);
        RegisterListener<int>(brickShowLaserDamage, OnDamageReceived);

        // The timer-ended signal is registered here and again below for OnMatchTimerEnded, so a
        // timeout both resets the brick and ends the timer view.
        RegisterListener(brickMatchTimerEndedSignal, OnTimeout);
        RegisterListener<bool>(brickSetVisibilitySignal, OnBrickVisibilitySet);
        RegisterListener<IPlayerCommand>(commandExecutedSignal, OnCommandExecuted);
        RegisterListener<IPlayerCommand>(visualCommandStartSignal, OnVisualCommandStart);
        // The view's end-turn button runs the same logic as a tap on the brick.
        RegisterListener<BasicButtonView>(view.endTurnButton.onClickedSignal, OnEndTurnClicked);
        RegisterListener<BrickTimerParams>(brickMatchTimerStartedSignal, OnMatchTimerStarted);
        RegisterListener(brickMatchTimerEndedSignal, OnMatchTimerEnded);
        RegisterListener<float>(brickMatchTimerUpdatedSignal, OnMatchTimerUpdated);

        RegisterListener<bool>(endTurnButtonSetLockedSignal, OnSetLocked);
        RegisterListener(startNewTurnSequenceCompleteSignal, OnNewTurn);
    }

    private void OnEndTurnClicked(BasicButtonView button)
    {
        OnBrickTapped();
    }

    private void OnSetLocked(bool locked)
    {
        view.SetLockedState(locked);
    }

    /// <summary>
    /// Taps are ignored unless the match service allows a user end turn and the battle flow is in
    /// the player-turn state. When that state's data disables turn-end confirmation, the brick
    /// handles confirmation itself: a first tap with units still able to move arms the confirm
    /// state, and a tap while view.isConfirming is true ends the turn. When confirmation is
    /// enabled, the tap is forwarded as an end-turn button press instead.
    /// </summary>
    private void OnBrickTapped()
    {
        if (!currentMatchService.AllowUserEndTurn())
        {
            return;
        }

        if (!(battleFlowStateMachine.currentState is BattleFlowPlayerTurnState))
        {
            return;
        }

        BattleFlowPlayerTurnState currentState = battleFlowStateMachine.currentState as BattleFlowPlayerTurnState;

        if (!currentState.data.enableTurnEndConfirmation)
        {
            {
                PlayerStateModel state = currentMatchService.currentMatch.state.currentPlayerState;

                int unmovedUnits = state.GetNrOfUnitsThatCanMove();
                // Example: three units can move and a temporary deploy unit is set, which gives
                // two, so the first tap arms confirmation. With one movable unit and a temporary
                // deploy unit the count is zero, and the turn ends at once.
                if (unitActionSystemController.unitManager.tempDeployUnit != null)
                {
                    unmovedUnits = state.GetNrOfUnitsThatCanMove() - 1;
                }

                // view.isConfirming stays true until the view's confirm timeout or a tile
                // selection clears it, so only a second tap inside that window ends the turn.
                if (unmovedUnits == 0 || view.isConfirming)
                {
                    view.PlayEndSound();
                    DoEndTurn();
                }
                else
                {
                    SetToConfirm();
                }
            }
            return;
        }

        // brick gets pressed like a button when its to end turn before an action is done. 
        endTurnButtonPressedSignal.Dispatch();
    }

    /// <summary>
    /// Requests to show the brick are dropped when it is not the local player's turn, while
    /// requests to hide it always go through. Without a current match, no check is made.
    /// </summary>
    private void OnBrickVisibilitySet(bool visible)
    {
        if (currentMatchService != null && currentMatchService.currentMatch != null)
        {
            if (visible &&
                currentMatchService.currentMatch.state.currentPlayerState.id != matchPlayers.localPlayer.id)
            {
                return;
            }
        }

        view.SetVisible(visible);
    }

    /// <summary>
    /// Switches the highlight off and makes the brick clickable again. On the local player's turn
    /// it shows any stored laser damage, or the plain end-turn state if there is none.
    /// </summary>
    private void OnShowEndTurn()
    {
        view.SetEndTurnHighlightActive(false);
        brickSetClickableSignal.Dispatch(true);

        if (currentMatchService.currentMatch.state.currentPlayerState.id == matchPlayers.localPlayer.id)
        {
            if (currentLaserDamage > 0)
            {
                view.SetToDamage(currentLaserDamage);
            }
            else
            {
                view.SetToEndTurn();
            }
        }
    }

    private void SetToConfirm()
    {
        view.SetToConfirm();
    }

    /// <summary>
    /// Selecting a tile cancels a pending end-turn confirmation.
    /// </summary>
    private void OnTileSelected(TileModel tile)
    {
        view.StopConfirming();
    }

    /// <summary>
    /// The damage is stored on every player's turn but is shown right away only on the local
    /// player's turn.
    /// </summary>
    private void OnDamageReceived(int damage)
    {
        currentLaserDamage = damage;
        if (currentMatchService.currentMatch.state.currentPlayerState.id == matchPlayers.localPlayer.id)
        {
            view.SetToDamage(damage);
        }
    }

    /// <summary>
    /// Both coroutines run on this mediator: the brick becomes non-clickable one frame later and
    /// the spotlight hides after 0.3 seconds. endTurnSignal is dispatched last, after the damage
    /// and view state have been reset.
    /// </summary>
    private void DoEndTurn()
    {
        StartCoroutine(SetBrickToNonClickable());
        StartCoroutine(EnsureSpotlightIsHidden());
        currentLaserDamage = 0;
        view.EndTurn();
        endTurnSignal.Dispatch();
    }

    /// <summary>
    /// Does the same reset as DoEndTurn, but runs on the timer-ended signal and dispatches no
    /// endTurnSignal.
    /// </summary>
    private void OnTimeout()
    {
        StartCoroutine(SetBrickToNonClickable());
        StartCoroutine(EnsureSpotlightIsHidden());
        currentLaserDamage = 0;
        view.EndTurn();
    }

    private IEnumerator SetBrickToNonClickable()
    {
        // wait a frame, so the update of every presentable handlers is called 
        // to make sure brickSetClickableSignal.Dispatch(false);
        // overrides the set clickable state in the update of presentable handler  
        yield return null;
        brickSetClickableSignal.Dispatch(false);
        yield break;
    }

    /// <summary>
    /// Waits 0.3 seconds of scaled game time, then hides the spotlight overlay.
    /// </summary>
    private IEnumerator EnsureSpotlightIsHidden()
    {
        yield return new WaitForSeconds(0.3f);
        spotlightOverlaySetVisibilitySignal.Dispatch(false);
    }

    private void OnCommandExecuted(IPlayerCommand playerCommand)
    {
        // Commands that finish on other players' turns leave the brick untouched.
        if (currentMatchService.currentMatch.state.currentPlayerState.id != matchPlayers.localPlayer.id)
        {
            return;
        }

        if (playerCommand is EndTurnPlayerCommand)
        {
            // instantly disable brick after confirm first (no confirm needed anymore since its player controlled)
            view.SetVisible(false);
        }
    }

    private void OnVisualCommandStart(IPlayerCommand playerCommand)
    {
        // end turn and visual command start may come at the unison when there are no actions 
        // left and the move command is received first. this can be removed if we can ensure 
        // that the end turn command is always received before visual commands, same as normal 
        // flow. so player cannot checkmate.
        if (playerCommand is EndTurnPlayerCommand ||
            playerCommand is GameOverPlayerCommand ||
            playerCommand is StartNewTurnPlayerCommand ||
            playerCommand is CreateUnitPlayerCommand)
        {
            return;
        }

        // Counts the movable units of the local player rather than the current player, minus one
        // while a temporary deploy unit exists. At zero, it reports all units moved, with false as
        // the second argument.
        PlayerStateModel state = matchPlayers.localPlayer;
        int unmovedUnits = state.GetNrOfUnitsThatCanMove();
        UnitManager manager = unitActionSystemController.unitManager;

        if (manager.tempDeployUnit != null)
        {
            unmovedUnits = state.GetNrOfUnitsThatCanMove() - 1;
        }

        if (unmovedUnits == 0)
        {
            allUnitsMovedSignal.Dispatch(matchPlayers.localPlayer, false);
        }
    }

    /// <summary>
    /// The three timer handlers pass the signal values straight to the brick's match timer view.
    /// </summary>
    private void OnMatchTimerStarted(BrickTimerParams timerParams)
    {
        view.matchTimerView.StartTimer(timerParams.duration, timerParams.progressPresentTime, timerParams.countdownPresentTime);
    }

    private void OnMatchTimerEnded()
    {
        view.matchTimerView.EndTimer();
    }

    private void OnMatchTimerUpdated(float duration)
    {
        view.matchTimerView.UpdateTimer(duration);
    }

    /// <summary>
    /// Shows the brick at the start of the local player's turn and hides it at the start of any
    /// other player's turn.
    /// </summary>
    private void OnNewTurn()
    {
        bool isLocalPlayersTurn = matchPlayers.localPlayer.id == currentMatchService.currentMatch.state.currentPlayerState.id;
        view.SetVisible(isLocalPlayersTurn);
    }
}
}
