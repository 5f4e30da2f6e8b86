/*
 * Fills and runs one player's super power buttons. On config ready every button is hidden, and a
 * coroutine waits for the view's player. It scales the list down on narrower screens, picks the
 * building whose id contains "hq", and after five seconds asks the component actions manager to
 * initialize super components for it. Each setSuperPowerButtonSignal for this player fills the
 * next button slot and stores its callback. A tap with enough points shows the cancel control and
 * invokes that callback. Score or funds changes re-evaluate affordability, and at turn start the
 * buttons are enabled only on the local player's own turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalveZa
{
    public class SuperPowerListMediator : ListenerMediator
    {
        private const int NUM_SUPERS = 3;

        [Inject]
        public SuperPowerListView view { get; set; }

        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }

        [Inject]
        public IMatchPlayers matchPlayers { get; set; }

        [Inject]
        public IBundledTexturesLibrary bundledTexturesLibrary { get; set; }

        [Inject]
        public UnitActionSystemController unitActionSystemController { get; set; }

        [Inject]
        public SetSuperPowerButtonSignal setSuperPowerButtonSignal { get; set; }

        [Inject]
        public SetSuperPowerCancelSignal setSuperPowerCancelSignal { get; set; }

        [Inject]
        public SuperPowerWasCancelledSignal superPowerWasCancelledSignal { get; set; }

        [Inject]
        public HudUpdatePlayerFundsSignal updatePlayerFundsSignal { get; set; }

        [Inject]
        public HudUpdatePlayerScoreSignal hudUpdatePlayerScoreSignal { get; set; }

        [Inject]
        public TileSelectedSignal tileSelectedSignal { get; set; }

        [Inject]
        public StartNewTurnSequenceCompleteSignal startNewTurnSequenceCompleteSignal { get; set; }

        /// <summary>
        /// Next button slot to fill; it goes up once per accepted action and is never reset.
        /// </summary>
        private int index = 0;

        /// <summary>
        /// Set by the last affordable tap; the cancel click passes its action to cancelAction.
        /// </summary>
        HudSuperPowerActionButtonView buttonToCancel;
        Action<IMatchAction, bool> cancelAction;

        /// <summary>
        /// Keyed by the button component; a second registration for the same button replaces the
        /// first callback.
        /// </summary>
        Dictionary<BasicButtonView, Action<IMatchAction, bool>> callbacks = new Dictionary<BasicButtonView, Action<IMatchAction, bool>>();

        protected override void OnConfigReady()
        {
            base.OnConfigReady();

            PopulateSupers();
        }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();

            RegisterListener<IMatchAction, string, Action<IMatchAction, bool>>(setSuperPowerButtonSignal, OnAddSuperPower, ListenerMediationEvent.ADD, ListenerMediationEvent.REMOVE);
            RegisterListener<IMatchAction, Action<IMatchAction, bool>>(setSuperPowerCancelSignal, OnSetCancelButton, ListenerMediationEvent.ADD, ListenerMediationEvent.REMOVE);

            RegisterListener(superPowerWasCancelledSignal, OnSuperWasCancelled, ListenerMediationEvent.ADD, ListenerMediationEvent.REMOVE);

            RegisterListener<PlayerStateModel, int, int>(hudUpdatePlayerScoreSignal, OnPlayerScoreUpdated, ListenerMediationEvent.ADD, ListenerMediationEvent.REMOVE);
            RegisterListener<PlayerStateModel, int, int>(updatePlayerFundsSignal, OnPlayerFundsUpdated, ListenerMediationEvent.ADD, ListenerMediationEvent.REMOVE);

            RegisterListener<InputDetectable>(view.cancelInputDetectable.inputClickSignal, OnCancelClicked, ListenerMediationEvent.ADD, ListenerMediationEvent.REMOVE);
            RegisterListener(startNewTurnSequenceCompleteSignal, OnNewTurnStarted, ListenerMediationEvent.ADD, ListenerMediationEvent.REMOVE);
        }

        private void OnCancelClicked(InputDetectable input)
        {
            if (cancelAction != null)
            {
                // The callback from setSuperPowerCancelSignal gets the last tapped button's action
                // and true.
                cancelAction(buttonToCancel.associatedAction, true);
            }
            else
            {
                Logger.Error("No cancel action found!");
            }
            // The buttons come back whether or not a cancel action existed.
            view.SetCancelVisible(false);
        }

        private void OnSuperWasCancelled()
        {
            view.SetCancelVisible(false);
        }

        private void OnPlayerScoreUpdated(PlayerStateModel player, int start, int end)
        {
            UpdatePowerAvailability();
        }

        private void OnPlayerFundsUpdated(PlayerStateModel player, int start, int end)
        {
            UpdatePowerAvailability();
        }

        private void OnNewTurnStarted()
        {
            var owningPlayer = view.associatedPlayer;
            // Clickable only when this list belongs to the local player and that player holds the
            // current turn.
            if(matchPlayers.localPlayer.id != owningPlayer.id || currentMatchService.currentMatch.state.currentPlayerState.id != owningPlayer.id)
            {
                SetClickability(false);
            }
            else
            {
                SetClickability(true);
            }
        }

        private void SetClickability(bool canBeClicked)
        {
            for (int i = 0; i < view.supers.Count; i++)
            {
                view.supers[i].baseButton.SetButtonEnabled(canBeClicked);
            }
        }

        private void UpdatePowerAvailability()
        {
            // Both callers ignore which player changed; any score or funds update hides the cancel
            // control and re-checks every filled slot.
            view.SetCancelVisible(false);
            var player = view.associatedPlayer;
            foreach (var superPower in view.supers)
            {
                if (superPower.associatedAction == null)
                {
                    continue;
                }
                var superPowerAction = (BaseSuperPowerAction)superPower.associatedAction;
                var superPowerComponentModel = (BaseSuperPowerComponentModel)superPowerAction.associatedComponent;
                // The cost is paid from funds or from objective bonus points depending on the
                // setting; forceSuperPowersOn makes every power affordable. Funds 4 against a cost
                // of 5 give false.
                if (GameProperties.superpowerUseFunds)
                {
                    superPowerAction.hasSufficientPoints = GameProperties.forceSuperPowersOn || (player.funds >= superPowerComponentModel.costPoints);
                }
                else
                {
                    superPowerAction.hasSufficientPoints = GameProperties.forceSuperPowersOn || (player.objectivesBonusPoints >= superPowerComponentModel.costPoints);
                }
                superPower.UpdateValues(superPowerAction, bundledTexturesLibrary);
            }
        }

        private void OnAddSuperPower(IMatchAction action, string playerId, Action<IMatchAction, bool> callback)
        {
            var player = view.associatedPlayer;
            // Ignored once all deck slots are filled or when the action is for another player; a
            // deck of 2 supers stops accepting at index 2.
            if (index >= player.matchSettings.unitDeck.supers.Count || player.id != playerId)
            {
                return;
            }

            view.supers[index].gameObject.SetActive(true);
            view.supers[index].UpdateValues((BaseSuperPowerAction)action, bundledTexturesLibrary);
            view.supers[index].presentable.PresentView(true);
            var button = view.supers[index].GetComponent<BasicButtonView>();
            // The listener is added on every accepted action, and nothing here removes it.
            button.onClickedSignal.AddListener(OnSuperTapped);
            callbacks[button] = callback;
            index++;
        }

        private void OnSetCancelButton(IMatchAction action, Action<IMatchAction, bool> callback)
        {
            cancelAction = callback;
        }

        private void OnSuperTapped(BasicButtonView button)
        {
            var player = view.associatedPlayer;
            // The HQ tile is selected on every tap, even when the power cannot be afforded.
            var hq = player.buildings.FirstOrDefault(b => b.associatedUnitBuilding.unitClass == "HQ");
            if (hq != null)
            {
                tileSelectedSignal.Dispatch(hq.currentTile);
            }
            var superButton = button.GetComponent<HudSuperPowerActionButtonView>();
            var action = (BaseSuperPowerAction)superButton.associatedAction;
            // Without enough points the tap does nothing beyond selecting the HQ tile.
            if (action.hasSufficientPoints)
            {
                buttonToCancel = superButton;
                view.SetCancelVisible(true);
                callbacks[button](superButton.associatedAction, true);
            }
        }

        private void PopulateSupers()
        {
            foreach (HudSuperPowerActionButtonView super in view.supers)
            {
                super.gameObject.SetActive(false);
            }

            // Hiding happens immediately; the rest waits for the view's player inside the
            // coroutine.
            StartCoroutine(PopulateCoroutine());
        }

        private IEnumerator PopulateCoroutine()
        {
            // Polls once per frame until SuperPowerListView.Init sets the player.
            while (view.associatedPlayer == null)
            {
                yield return null;
            }

            float ratio = (float)Screen.width / (float)Screen.height;
            // A 1024×768 screen (1.33) is scaled to 0.7; a 1920×1080 screen (1.78) keeps its
            // scale.
            if(ratio < 1.4333333f)
            {
                transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            }


            var player = view.associatedPlayer;
            BuildingModel selectedBuilding = null;
            foreach(var building in player.buildings)
            {
                // Matches building ids containing lowercase "hq" (case-sensitive);
                // selectedBuilding stays null if none match.
                if(building.id.Contains("hq"))
                {
                    selectedBuilding = building;
                    break;
                }
            }
            // Five-second delay before the super components are initialized.
            yield return new WaitForSeconds(5);
            unitActionSystemController.componentActionsManager.InitializeSupersComponents(selectedBuilding);
        }
    }
}
