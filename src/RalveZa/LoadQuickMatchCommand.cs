/*
 * Enters PVP matchmaking behind a loading screen and waits for the result. If the gacha slots are
 * full and the warning has not been shown, a confirmation is shown first, and matchmaking
 * continues only from its callback. CarryOn retains the command, returns to the main view, listens
 * for cancel requests, pushes the loading view and enters matchmaking. A found match, an error, or
 * a cancel each end in Cleanup, which removes the cancel listener and releases the command. A
 * cancel by the local player goes through the server first. Any other cancel is handled locally
 * and returns to the menu.
 */
using strange.extensions.command.impl;

namespace RalveZa
{
    public class LoadQuickMatchCommand : Command
    {
        //
        // properties & fields
        //

        private const float BRICK_TIP_REPEAT_DURATION = 10f;

        [Inject] public string paramMatchmakerQueue { get; set; }
        [Inject] public IMatchmakerService matchmakerService { get; set; }
        [Inject] public ICurrentMatchService currentMatchService { get; set; }
        [Inject] public IMessageService messageService { get; set; }
        [Inject] public IQuestService questService { get; set; }

        [Inject] public ExitMatchSignal exitMatchSignal { get; set; }
        [Inject] public SetHudVisibleStateSignal setHudVisibleStateSignal { get; set; }
        [Inject] public INavigationService navigationService { get; set; }

        [Inject] public BrickSetVisibilitySignal brickSetVisibilitySignal { get; set; }
        [Inject] public BrickSetSpeechSignal brickSetSpeechSignal { get; set; }
        [Inject] public BrickMoveToMarkerSignal brickMoveToMarkerSignal { get; set; }
        [Inject] public BrickPlayAnimSignal brickPlayAnimSignal { get; set; }
        [Inject] public BrickClearSpeechSignal brickClearSpeechSignal { get; set; }
        [Inject] public CancelMatchmakingSignal cancelMatchmakingSignal { get; set; }
        [Inject] public IBundledTexturesLibrary bundledTextureLibrary { get; set; }
        [Inject] public ITipsService tipsService { get; set; }
        [Inject] public IOperationExecutor executor { get; set; }
        [Inject] public IUserModel userModel { get; set; }
        [Inject] public IMatchService matchService { get; set; }
        /// <summary>
        /// Assigned once the loading view has been pushed.
        /// </summary>
        LoadingScreenView loadingScreenView;

        public override void Execute()
        {
            if (questService.AreGachaSlotsFull() && !questService.hasGachaFullWarningBeenShown )
            {
                // The flag is set before the dialog opens, so this warning appears at most once
                // while the quest service keeps the flag. If the callback never runs, nothing is
                // retained and the command simply ends.
                questService.hasGachaFullWarningBeenShown = true;
                messageService.ShowConfirmMessage("MAX_GACHA_OWNED_WARNING", () => { CarryOn(); }, true, "MATCH_YES", "MATCH_NO");
            }
            else { CarryOn(); }
        }

        //
        // implementation

        private void CarryOn()
        {
            // Retain happens here rather than in Execute, so the path where the warning is
            // dismissed has nothing to release.
            Retain();

            navigationService.PopToMain(true);
            // The listener is registered before matchmaking starts and is removed in Cleanup on
            // every ending path.
            cancelMatchmakingSignal.AddListener(OnCancelMatchmaker);
            navigationService.PushView<LoadingScreenView>(ViewId.LOADING).Then(lsv =>
            {
                loadingScreenView = lsv;
                lsv.SetData(null, MatchType.PVP.id);
                MatchmakerModel mm = new MatchmakerModel();
                // A null or empty queue parameter falls back to the first queue's id, which
                // requires at least one queue to exist.
                mm.matchQueue = string.IsNullOrEmpty(paramMatchmakerQueue) ? matchmakerService.GetMatchmakerQueues()[0].id : paramMatchmakerQueue;
                mm.matchType = MatchType.PVP;
                // The found-match, match-ready and error callbacks are passed in that order.
                matchmakerService.EnterMatchmaking(mm, OnMatchFound, StartQuickPlayMatch, OnMatchMakerError);
            });
        }

        private void OnCancelMatchmaker(EnumCancelMatchmakingRequester requester)
        {
            // A local player's cancel is first sent to the server. On success the player returns
            // to the menu; on failure the command only cleans up and navigates nowhere.
            if (requester == EnumCancelMatchmakingRequester.LocalPlayer)
            {
                matchmakerService.CancelMatchmakingRequest(
                    match =>
                    {
                        SuccessCancelMatch();
                    },
                    error =>
                    {
                        FailedCancelMatch();
                    });
            }
            else
            {
                // For any other requester, matchmaking is cancelled locally without waiting for
                // the server, then the player returns to the menu.
                matchmakerService.CancelMatchmaking();
                GoBackToMenu();
            }
        }

        private void OnMatchFound()
        {
        }

        private void StartQuickPlayMatch(MatchVO matchVO)
        {
            // If a match is already current, the new match travels in the exit signal instead of
            // being loaded directly.
            if (currentMatchService.currentMatch != null)
            {
                exitMatchSignal.Dispatch(new ExitMatchSignalParams(matchVO));
            }
            else { currentMatchService.LoadCurrentMatch(matchVO); }
            Cleanup();
        }

        private void OnMatchMakerError(string errorMessage)
        {
            // This error string only cleans up, with no navigation or exit signal.
            if (errorMessage == "matchmaker_cancel")
            {
                Cleanup();
                return;
            }

            // A current match is exited with MatchCreationError; otherwise the player is sent to
            // HEADQUARTERS.
            if (currentMatchService.currentMatch != null)
            {
                exitMatchSignal.Dispatch(new ExitMatchSignalParams(ExitMatchReason.MatchCreationError));
            }
            else { navigationService.PopToMainAndPushView(ViewId.HEADQUARTERS); }
            Cleanup();
        }

        private void GoBackToMenu()
        {
            // The brick is hidden and its speech cleared before navigating away.
            brickPlayAnimSignal.Dispatch(BrickAnimID.MatchHudHide);
            brickClearSpeechSignal.Dispatch(BrickClearSpeechType.Hard);
            if (currentMatchService.currentMatch != null)
            {
                exitMatchSignal.Dispatch(new ExitMatchSignalParams(ExitMatchReason.CancelMatchMaker));
            }
            else { navigationService.PopToMainAndPushView(ViewId.HEADQUARTERS); }
            Cleanup();
        }

        private void FailedCancelMatch()
        {
            Cleanup();
        }

        private void SuccessCancelMatch()
        {
            GoBackToMenu();
        }

        /// <summary>
        /// Every ending path comes through here; it undoes the listener registration and the Retain
        /// in CarryOn.
        /// </summary>
        private void Cleanup()
        {
            cancelMatchmakingSignal.RemoveListener(OnCancelMatchmaker);
            Release();
        }
    }
}
