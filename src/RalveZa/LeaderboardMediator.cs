/*
 * Drives the leaderboard window: once configuration is ready it injects the view's data source,
 * refreshes the active leaderboards through the leaderboard service and then opens one of four
 * states: the casual board, the ranked board, the prize claim panel or the login calendar. Tab
 * clicks set currentLeaderboardType and go through OnSelectLeaderboard and SetupCurrentModel,
 * which fetch scores. OnScoresArrived then either shows the calculating panel or calls
 * SetGlobalLeaderboard, which fetches again and feeds RefreshLeaderboard, SetupTimer and
 * RefreshScores. currentModel and currentLeaderboardType are shared by all these paths, and
 * SetupCurrentModel's callbacks compare against currentLeaderboardType to drop results for a tab
 * no longer selected.
 */
using System.Collections.Generic;
using Facebook.Unity;
using strange.extensions.injector.api;
using strange.extensions.promise.impl;
using UnityEngine;

namespace RalveZa {
    public class LeaderboardMediator : ListenerMediator {
        /// <summary>
        /// Model last adopted from the cache or from a score callback; the timer, the reset
        /// handling and RefreshScores all read it, so it must be set before they run.
        /// </summary>
        private LeaderboardModel currentModel;
        private System.Collections.IEnumerator currentPopulatingRoutine;
        private Promise<Texture> loadTexture;
        /// <summary>
        /// Added to the leaderboard end date before comparing with server time, so the board counts
        /// as expired only once the end is passed by this margin.
        /// </summary>
        private const long timerDelay = 5;
        /// <summary>
        /// Type of the tab the user last chose; score callbacks compare their own type against it,
        /// and a null value means no tab has been chosen yet.
        /// </summary>
        private string currentLeaderboardType;
        /// <summary>
        /// Makes the blank-window reset in ShowLeaderboardWindow happen only on the first open of
        /// this mediator.
        /// </summary>
        private bool isFirstRun = true;

        [Inject]
        public LeaderboardView view { get; set; }

        [Inject]
        public ShowHomeSignal goToHQMenuSignal { get; set; }

        [Inject]
        public ILeaderboardService leaderboardService { get; set; }

        [Inject]
        public IBadgesService badgesService { get; set; }

        [Inject]
        public IInjectionBinder injectionBinder { get; set; }

        [Inject]
        public INavigationService navigationService { get; set; }

        [Inject]
        public UIOverlayDismissedSignal uiOverlayDismissedSignal { get; set; }

        [Inject]
        public IResourceLoadingService<Texture> imageLoading { get; set; }

        [Inject]
        public IProductCatalogDataProvider productCatalogData { get; set; }

        [Inject]
        public ITravelTrailsService trailsService { get; set; }

        [Inject]
        public IServerTimeService serverTimeService { get; set; }

        [Inject]
        public IProductService productService { get; set; }

        [Inject]
        public LeaderboardResetSignal leaderboardResetSignal { get; set; }

        [Inject]
        public LeaderboardDebugResetSignal leaderboardDebugResetSignal { get; set; }

        [Inject]
        public LeaderboardCalendarResetSignal leaderboardCalendarResetSignal { get; set; }

        [Inject]
        public LeaderboardRefreshCalendarSignal leaderboardRefreshCalendarSignal { get; set; }

        [Inject]
        public LeaderboardResetButtonSignal leaderboardResetButtonSignal { get; set; }

        [Inject]
        public UpdateInfoBarPlayerDetailsSignal updateInfoBarPlayerDetailsSignal { get; set; }

        [Inject]
        public ShowGachaCardRevealSignal showGachaCardRevealSignal { get; set; }

        [Inject]
        public ILoginCalendarService loginCalendarService { get; set; }

        [Inject]
        public IUserModel userModel { get; set; }

        /// <summary>
        /// Both the debug reset and the calendar reset signals go to OnForceReset, which just shows
        /// the calculating panel; only leaderboardResetSignal re-fetches data.
        /// </summary>
        protected override void RegisterListeners() {
            base.RegisterListeners();
            RegisterListener<InputDetectable>(view.infoInputDetectable.inputClickSignal, OnInfoPanel);
            RegisterListener<InputDetectable>(view.dismissInfoInputDetectable.inputClickSignal, OnDismissInfoPanel);
            RegisterListener(leaderboardResetSignal, OnLeaderboardReset);
            RegisterListener(leaderboardDebugResetSignal, OnForceReset);
            RegisterListener(leaderboardCalendarResetSignal, OnForceReset);
            RegisterListener<InputDetectable>(view.firstLeaderboardInputDetectable.inputClickSignal, OnFirstLeaderboard);
            RegisterListener<InputDetectable>(view.secondLeaderboardInputDetectable.inputClickSignal, OnSecondLeaderboard);
            RegisterListener<InputDetectable>(view.loginCalendarInputDetectable.inputClickSignal, OnLoginCalendar);
            RegisterListener<InputDetectable>(view.claimPrizeInputDetectable.inputClickSignal, OnClaimPrize);
        }

        protected override void OnConfigReady() {
            // The data source is injected before the window coroutine starts, because
            // RefreshScores later calls into it.
            injectionBinder.injector.Inject(view.dataSource);
            StartCoroutine(ShowLeaderboardWindow());
        }

        /// <summary>
        /// Chooses the opening state after RefreshActiveLeaderboards resolves, in priority order: a
        /// tournament window always shows the casual board, then a claimable prize shows the claim
        /// panel, then a ready login-calendar reward opens the calendar, and otherwise the ranked
        /// board shows. A failed refresh shows the error label.
        /// </summary>
        private System.Collections.IEnumerator ShowLeaderboardWindow() {
            // On the first open everything is hidden and the refresh indicator is turned off, so
            // nothing stale shows while the leaderboards load.
            if (isFirstRun) {
                ShowNothing();
                view.SetRefreshState(false);
                isFirstRun = false;
            }

            yield return null;

            // The tab bar is hidden in tournament windows, which can only show the casual board.
            view.tabsGo.SetActive(!view.isTournamentWindow);
            leaderboardService.RefreshActiveLeaderboards().Then((Dictionary<string, LeaderboardVO> leaderboardVOs) => {
                if (view.isTournamentWindow) {
                    ShowCasualLeaderboard();   
                } else if (leaderboardService.IsPrizeReadyToClaim()) {
                    view.ShowClaimPanel(leaderboardService.GetPrizeRank(), leaderboardService.GetPrizeInfoString());
                } else if (loginCalendarService.IsLoginCalendarRewardReady()) {
                    // Called with a null input, which OnLoginCalendar does not read.
                    OnLoginCalendar(null);
                } else {
                    ShowRankedLeaderboard();    
                }
            }).Fail((Fail) => {
                view.ShowErrorState(true);
            });
        }

        /// <summary>
        /// Adopts the cached model for the type, clears the score grids and requests fresh scores.
        /// Both flags are overwritten to true, so every call past the season check fetches remotely
        /// and clears, whatever the caller passes. Asking again for the season board while the
        /// season model is already current returns at once and keeps the calendar as it is.
        /// </summary>
        private void SetupCurrentModel(string modelType, bool refreshRemotely = false, bool clearPrevious = false) {
            //Season leaderboard exception
            if (currentModel != null && modelType.Equals(LeaderboardService.LEADERBOARD_TYPE_SEASON) && modelType.Equals(currentModel.leaderboardVO.type)) {
                return;
            }
                
            currentModel = leaderboardService.GetCachedLeaderboard(modelType);
            clearPrevious = true;
            refreshRemotely = true;

            view.SetRefreshState(true);
            
            if (refreshRemotely) {
                leaderboardService.GetInitialLeaderboardScores(modelType, (LeaderboardModel lbModel, bool success) => {
                    // Season results only refresh the calendar panel and never go through
                    // OnScoresArrived; they are ignored if the user has since moved to another
                    // tab.
                    if (modelType.Equals(LeaderboardService.LEADERBOARD_TYPE_SEASON)) {
                        if (currentLeaderboardType == modelType) {
                            currentModel = lbModel;
                            view.SetRefreshState(false);
                            view.ShowCalendarPanel();
                            leaderboardRefreshCalendarSignal.Dispatch();
                        }
                    } else {
                        // A non-season result is used only if its type is still the selected tab;
                        // if no tab was chosen yet, the first result to arrive claims the type.
                        if (currentLeaderboardType == modelType || currentLeaderboardType == null) {
                            if (currentLeaderboardType == null) {
                                currentLeaderboardType = modelType;
                            }
                            OnScoresArrived(lbModel, success);
                        }   
                    }
                });
            }

            if (clearPrevious) {
                view.RemoveAllScores();
            }
        }

        /// <summary>
        /// A null model shows the error label; otherwise the end date decides between the
        /// calculating panel and the full board. For example, with end 1000 and server time 1010,
        /// the difference is 1000 + 5 - 1010 = -5, so the calculating panel shows. An end date of 0
        /// never counts as expired. Season models stop after the error check, since their panel is
        /// the calendar.
        /// </summary>
        private void OnScoresArrived(LeaderboardModel lbModel, bool success) {
            currentModel = lbModel;

            if (currentModel == null) {
                view.ShowErrorState(true);
                return;
            } else {
                view.ShowErrorState(false);
            }

            long leaderboardEndDate = currentModel.GetEndDate();
            long timeDifference = (currentModel.GetEndDate() + timerDelay) - serverTimeService.GetServerTimeSinceEpoch();

            //Check if timer has expired
            if (timeDifference < 0 && leaderboardEndDate != 0) {
                view.ShowCalculatingPanel();
            } else {
                if (currentModel.leaderboardVO.type != LeaderboardService.LEADERBOARD_TYPE_SEASON) {
                    SetGlobalLeaderboard();   
                }
            }
        }

        #region Button InputDetectables
        private void OnFirstLeaderboard(InputDetectable input) {
            ShowCasualLeaderboard();
        }

        private void ShowNothing() {
            view.ShowErrorState(false);
            view.leaderBoardRoot.SetActive(false);
            view.leftTabHighlight.SetActive(false);
            view.rightTabHighlight.SetActive(false);
            view.loginCalendarTabHighlight.SetActive(false);
            view.strikesHeader.SetActive(false);
            view.leaderboardHeader.SetActive(false);
        }

        /// <summary>
        /// Index 0 of the view's tab list is the casual type by default; this shows the strikes
        /// grid, its header and the left tab highlight.
        /// </summary>
        private void ShowCasualLeaderboard() {
            view.ShowErrorState(false);
            OnSelectLeaderboard(0);
            view.gridView.gameObject.SetActive(false);
            view.gridViewStrikes.gameObject.SetActive(true);
            view.leftTabHighlight.SetActive(true);
            view.rightTabHighlight.SetActive(false);
            view.loginCalendarTabHighlight.SetActive(false);
            view.strikesHeader.SetActive(true);
            view.leaderboardHeader.SetActive(false);
        }

        private void OnSecondLeaderboard(InputDetectable input) {
            ShowRankedLeaderboard();
        }

        /// <summary>
        /// Index 1 of the view's tab list is the ranked type by default; this shows the normal
        /// grid, its header and the right tab highlight.
        /// </summary>
        private void ShowRankedLeaderboard() {
            view.ShowErrorState(false);
            OnSelectLeaderboard(1);
            view.gridView.gameObject.SetActive(true);
            view.gridViewStrikes.gameObject.SetActive(false);
            view.leftTabHighlight.SetActive(false);
            view.rightTabHighlight.SetActive(true);
            view.loginCalendarTabHighlight.SetActive(false);
            view.strikesHeader.SetActive(false);
            view.leaderboardHeader.SetActive(true);
        }

        /// <summary>
        /// currentLeaderboardType is set to the season type before the request, so the season
        /// callback in SetupCurrentModel finds a match and opens the calendar panel.
        /// </summary>
        private void OnLoginCalendar(InputDetectable input) {
            view.leaderBoardRoot.SetActive(false);
            view.leftTabHighlight.SetActive(false);
            view.rightTabHighlight.SetActive(false);
            view.loginCalendarTabHighlight.SetActive(true);
            currentLeaderboardType = LeaderboardService.LEADERBOARD_TYPE_SEASON;
            this.SetupCurrentModel(LeaderboardService.LEADERBOARD_TYPE_SEASON, true, true);
        }

        /// <summary>
        /// The claim panel's button redeems the prize; the balance goes to the info bar with a trail, the nav bar's
        /// button loses its marker and the ranked board shows. A failed redemption leaves the panel, its button enabled.
        /// </summary>
        private void OnClaimPrize(InputDetectable input) {
            // The button is disabled while the claim request is pending, so a second tap cannot
            // send another claim.
            view.claimPrizeInputDetectable.GetComponent<BasicButtonView>().SetButtonEnabled(false);
            leaderboardService.ClaimPrize((balance, items, rewardRecords, success) => {
                if (!success) {
                    view.claimPrizeInputDetectable.GetComponent<BasicButtonView>().SetButtonEnabled(true);
                    return;
                }
                trailsService.SetUpdateBalance(balance);
                trailsService.PlayProfileTrail(view.currencyPrefab, TrailType.HardCurrency, dupSource: true);
                leaderboardResetButtonSignal.Dispatch();
                ShowRankedLeaderboard();
            });
        }

        /// <summary>
        /// A null entry in the view's tab list shows the error label instead of requesting scores;
        /// an index past the end of the list throws.
        /// </summary>
        private void OnSelectLeaderboard(int index) {
            view.leaderBoardRoot.SetActive(true);
            view.loginCalendarRoot.SetActive(false);
            
            if (view.leaderboardTypesTabSorting[index] == null) {
                view.ShowErrorState(true);
            } else {
                currentLeaderboardType = view.leaderboardTypesTabSorting[index];
                this.SetupCurrentModel(currentLeaderboardType, true, true);    
            }
        }

        private void OnOkClicked(InputDetectable input) {
            goToHQMenuSignal.Dispatch();
            uiOverlayDismissedSignal.Dispatch();
        }

        private void OnGlobalLeaderboard(InputDetectable input) {
            SetGlobalLeaderboard();
        }
        #endregion

        /// <summary>
        /// Shows the board, starts the timer from currentModel, resets both scroll positions, then
        /// requests the scores again for the selected type, with RefreshLeaderboard as the
        /// callback.
        /// </summary>
        private void SetGlobalLeaderboard() {
            view.ShowLeaderboard();
            SetupTimer();
            view.ActivateGlobalLeaderboard();
            leaderboardService.GetInitialLeaderboardScores(currentLeaderboardType, RefreshLeaderboard);
        }
        
        /// <summary>
        /// Types containing the ranked name show the season countdown from the login calendar
        /// service, or hide the timer when no season is active. Every other type shows the strikes
        /// timer counting down to the model's end date plus timerDelay, the same value
        /// OnScoresArrived uses to detect expiry.
        /// </summary>
        private void SetupTimer() {
            if (currentModel == null) {
                return;
            }

            if (currentModel.leaderboardVO.type.Contains(LeaderboardService.LEADERBOARD_TYPE_RANKED)) {
                view.leaderboardTimer.gameObject.SetActive(true);
                view.strikesTimer.gameObject.SetActive(false);
                if (loginCalendarService.HasActiveSeasons()) {
                    view.leaderboardTimer.gameObject.SetActive(true);
                    long timeLeftInSeason = loginCalendarService.TimeLeftInCurrentSeason();
                    view.leaderboardTimer.timerPrefix = Localization.Get("LEADERBOARD_SEASON_END");
                    view.leaderboardTimer.SetTimer(timeLeftInSeason, OnTimerExpire);
                } else {
                    view.leaderboardTimer.gameObject.SetActive(false);
                }
            } else {
                long timeDifference = (currentModel.GetEndDate() + timerDelay) - serverTimeService.GetServerTimeSinceEpoch();
                view.leaderboardTimer.gameObject.SetActive(false);
                view.strikesTimer.gameObject.SetActive(true);
                view.strikesTimer.timerPrefix = Localization.Get("STRIKES_TIMER_PREFIX");
                view.strikesTimer.SetTimer(timeDifference, OnTimerExpire);
            }
        }

        private void OnTimerExpire() {
            view.ShowCalculatingPanel();
        }

        /// <summary>
        /// A failed fetch is ignored and leaves the current board as it is; on success the model is
        /// replaced, the timer is rebuilt and the grids are cleared and refilled.
        /// </summary>
        public void RefreshLeaderboard(LeaderboardModel model, bool success) {
            if (!success) {
                return;
            }

            currentModel = model;
            SetupTimer();
            RefreshLeaderboardInternal(true);
        }

        public void PopulateAdditionalLeaderboardItems(LeaderboardModel model, bool success) {
            RefreshLeaderboard(model, success);
        }

        private void RefreshLeaderboardInternal(bool removePrevious) {
            if (removePrevious) {
                view.RemoveAllScores();
            }

            RefreshScores();
        }

        /// <summary>
        /// Gives the model's ordered scores to the data source and displays them. For the casual
        /// type it also looks for the local player's entry; a match fills the pinned local-player
        /// cell, and no match shows the placeholder instead.
        /// </summary>
        private void RefreshScores() {
            if (view.dataSource == null) {
                Logger.Warn("Data source of type LeaderboardDataSource not found for gameObject: " + view.ToString());
            }
            view.dataSource.SetData(currentModel.orderedScores);
            view.dataSource.OnCellClickedInputData = OnCellClicked;

            if (currentModel.leaderboardVO.type == LeaderboardService.LEADERBOARD_TYPE_CASUAL) {
                bool containsUserInOrderedScores = false;
                if (currentModel != null && currentModel.orderedScores != null) {
                    foreach (KeyValuePair<int, ScoreVO> kvp in currentModel.orderedScores) {
                        // Keys are zero-based, so the key is shifted by one to get the rank; for
                        // example key 0 is rank 1.
                        if (kvp.Value.turbo_user_id == userModel.id) {
                            // Overwrites the reward records of the score with the strike prize for its rank.
                            string strikePrizeId = view.dataSource.GetStrikePrizeForRank(kvp.Key + 1, currentModel);
                            ProductEntryVO productEntryVO = productService.GetCachedProduct(strikePrizeId);
                            kvp.Value.reward_records = new List<ProductRecordVO>();
                            // Only the first record of the cached prize product is kept, so the
                            // local cell shows a single reward.
                            kvp.Value.reward_records.Add(productEntryVO.product_records[0]);
                            view.strikesLocalPlayerScore.gameObject.SetActive(true);
                            view.strikesLocalPlayerScore.Init(new LeaderboardScoreCellInfo(kvp.Value, kvp.Key + 1));
                            containsUserInOrderedScores = true;
                            break;
                        }
                    }
                }
                view.strikesNoLocalPlayerScoreGo.SetActive(!containsUserInOrderedScores);
                view.strikesLocalPlayerScore.gameObject.SetActive(containsUserInOrderedScores);
            }
            
            view.Display(currentModel);
        }

        /// <summary>
        /// Sends the tapped row's user id so the info bar can show that player's details.
        /// </summary>
        private void OnCellClicked(KeyValuePair<int, ScoreVO> score) {
            updateInfoBarPlayerDetailsSignal.Dispatch(score.Value.turbo_user_id);
        }

        private void OnInfoPanel(InputDetectable input) {
            view.ShowInfoPanel();
        }

        private void OnDismissInfoPanel(InputDetectable input) {
            view.ShowLeaderboard();
        }

        private void UpdateTexture(Texture t) {
            view.infoPanelImage.mainTexture = t;
        }

        private void OnForceReset() {
            OnTimerExpire();
        }

        /// <summary>
        /// With no current model the whole board is reloaded. A current season board found in the
        /// reset list is fetched again, keeping the old model if the fetch fails, and the calendar
        /// is reopened if the model is still the season type. Any non-season board is reloaded
        /// whether or not its type appears in the list.
        /// </summary>
        private void OnLeaderboardReset(List<string> leaderboardsReset) {
            if (currentModel == null || currentModel.leaderboardVO == null) {
                SetGlobalLeaderboard();
                return;
            }
            
            if (currentModel.leaderboardVO.type == LeaderboardService.LEADERBOARD_TYPE_SEASON && leaderboardsReset.Contains(currentModel.leaderboardVO.type)) {
                leaderboardService.GetInitialLeaderboardScores(currentModel.leaderboardVO.type, (LeaderboardModel ldbd, bool success) => {
                    if (success) {
                        currentModel = ldbd;
                    }

                    if (currentModel != null && currentModel.leaderboardVO != null && currentModel.leaderboardVO.type == LeaderboardService.LEADERBOARD_TYPE_SEASON) {
                        view.SetRefreshState(false);
                        view.ShowCalendarPanel();
                    }
                });
            }

            if (currentModel.leaderboardVO.type != LeaderboardService.LEADERBOARD_TYPE_SEASON) {
                SetGlobalLeaderboard();
            }
        }
    }
}
