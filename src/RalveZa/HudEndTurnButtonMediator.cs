
/*
 * Drives the HUD end-turn button from button clicks and match signals. Clicking works in two
 * steps. From Default, a click ends the turn at once when the current player has no unit that can
 * move; otherwise it puts the view into Confirming with that count, and a second click ends the
 * turn. Cancel returns the view to Default. The other signals only show, hide, reset or highlight
 * the button. Listeners are attached in RegisterListeners, and the view is reset to Default once
 * config is ready.
 */
namespace RalveZa
{
    public class HudEndTurnButtonMediator : ListenerMediator
    {
        [Inject]
		public HudEndTurnButtonView view { get; set; }

        [Inject]
		public IPlayerCommandService playerCommandService { get; set; }

        [Inject]
		public IMatchPlayers matchPlayers { get; set; }

        [Inject]
		public NonPlayerControllerEndedSignal nonPlayerControllerEndedSignal { get; set; }

        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }

		[Inject]
		public EntitySelectionEnabled entitySelectionEnabled { get; set; }

		[Inject]
		public EntitySelectionDisabled entitySelectionDisabled { get; set; }

        [Inject]
        public SetEndTurnButtonActiveSignal setEndTurnButtonActiveSignal { get; set; }

        [Inject]
        public AllUnitsMovedSignal allUnitsMovedSignal { get; set; }

        [Inject]
		public ShowUnitDamageExchangeSignal showUnitDamageExchangeSignal { get; set; }

        [Inject]
		public HideUnitDamageExchangeSignal hideUnitDamageExchangeSignal { get; set; }

        [Inject]
        public MatchTimerStarted matchTimerStarted { get; set; }

        [Inject]
        public EndTurnSignal endTurnSignal { get; set; }
        
        protected override void RegisterListeners()
        {
            base.RegisterListeners();

			// Both button signals pass the clicked BasicButtonView, which the handlers ignore.
			RegisterListener<BasicButtonView>(view.button.onClickedSignal, OnButtonClicked);
            RegisterListener<BasicButtonView>(view.cancelButton.onClickedSignal, OnCancelClicked);
			RegisterListener(entitySelectionEnabled, OnEntitySelectionEnabled);
			RegisterListener(entitySelectionDisabled, OnEntitySelectionDisabled);
            RegisterListener<bool>(setEndTurnButtonActiveSignal, SetEndTurnButtonActive);
            RegisterListener(nonPlayerControllerEndedSignal, OnNonPlayerControllerEnded);
            RegisterListener<PlayerStateModel, bool>(allUnitsMovedSignal, OnAllUnitsMovedSignal);
            RegisterListener<SetDamageExchangeSignalParams>(showUnitDamageExchangeSignal, OnShowDamageExchange);
            RegisterListener(hideUnitDamageExchangeSignal, OnHideDamageExchange);
        }

        protected override void OnConfigReady()
        {
            base.OnConfigReady();
            // Puts the view in Default before any click can reach OnButtonClicked, because the
            // click handler branches on view.state.
            view.SetToDefault();
        }

        private void OnButtonClicked(BasicButtonView button)
        {
            switch (view.state)
            {
				case HudEndTurnButtonView.State.Default:
					// The count of units that can still move is taken from the match's current
					// player state.
					PlayerStateModel localPlayerState = currentMatchService.currentMatch.state.currentPlayerState;

                    // No actions available, just end turn immediately
                    int numActionsAvailable = localPlayerState.GetNrOfUnitsThatCanMove();
                    if (numActionsAvailable == 0)
                    {
                        DoEndTurn();
                        break;
                    }

                    // Example: with 3 units able to move, the view shows the confirm content for
                    // 3, and the next click lands in the Confirming case and ends the turn.
                    view.SetToConfirm(numActionsAvailable);
					break;
				case HudEndTurnButtonView.State.Confirming:
					DoEndTurn();
					break;
            }
        }

        private void DoEndTurn()
        {
            // Only the signal is dispatched, so the view stays in its current state until a
            // selection-enabled or reactivate signal resets it to Default.
            endTurnSignal.Dispatch();
        }

        private void OnCancelClicked(BasicButtonView button)
        {
            view.SetToDefault();
		}

        private void OnEntitySelectionEnabled()
        {
			view.SetToDefault();
			view.SetVisible(true);
        }

        private void OnEntitySelectionDisabled()
        {
			view.SetVisible(false);
		}

        private void OnNonPlayerControllerEnded()
        {
            view.SetVisible(false);
        }

        private void OnAllUnitsMovedSignal(PlayerStateModel player, bool hasEnoughFundsToDeployMoreUnits)
        {
            // Events for players other than the local player are ignored.
            if (matchPlayers.localPlayer != player)
            {
                return;
            }

            // We still have funds left to deploy stuff with, don't highlight end turn button
            if (hasEnoughFundsToDeployMoreUnits)
            {
                return;
            }
            
            // In Confirming, SetState has already turned the highlight on, so only Default needs
            // it here.
            if (view.state == HudEndTurnButtonView.State.Default)
            {
                view.button.SetHighlightActive(true);
            }
        }

        private void SetEndTurnButtonActive(bool active)
        {
            if (active)
            {
                // Reactivating resets to Default and shows the button again.
                view.SetToDefault();
                view.SetVisible(true);
            }
            else
            {
                view.SetVisible(false);
            }
        }

        private void OnShowDamageExchange(SetDamageExchangeSignalParams damageParams)
        {
            // The exchange parameters are not used; the button is simply hidden while the exchange
            // is shown.
            view.SetVisible(false);
        }

        private void OnHideDamageExchange()
        {
            // The button is only shown again on the local player's turn, so closing an exchange
            // during another player's turn leaves it hidden.
            if (currentMatchService.currentMatch.state.currentPlayerState == matchPlayers.localPlayer)
            {
                view.SetVisible(true);
            }
        }
    }
}
