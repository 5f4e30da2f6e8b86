/*
 * Starts loading the match scene for the current match and keeps the command retained until the
 * hide-loading-screen signal fires; at that point the loading view is hidden and the command
 * released. It refuses to run while a match scene is already loading or unloading. Along the way
 * it closes out a leftover FTUE match as a victory and makes sure the loading screen shows the
 * mission's data. It then dispatches the scene load and the match-load analytics INIT event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.command.impl;

namespace RalveZa
{
    public class LoadCurrentMatchCommand : Command
    {
        [Inject]
        public MatchVO paramMatchVO { get; set; }

        /* SERVICES */
        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }
        [Inject]
        public IMatchService matchService { get; set; }

        /* SIGNALS */
        [Inject]
        public LoadMatchSceneBeginSignal loadMatchSceneBeginSignal { get; set; }
        [Inject]
        public SetHudVisibleStateSignal setHudVisibleStateSignal { get; set; }
        [Inject]
        public INavigationService navigationService { get; set; }
        [Inject]
        public BrickSetVisibilitySignal brickSetVisibilitySignal { get; set; }
        [Inject]
        public BrickSetSpeechSignal brickSetSpeechSignal { get; set; }
        [Inject]
        public BrickMoveToMarkerSignal brickMoveToMarkerSignal { get; set; }
        [Inject]
        public IOperationExecutor executor { get; set; }
        [Inject]
        public IMissionDataProvider missionData { get; set; }
        [Inject]
        public IBundledTexturesLibrary bundledTextureLibrary { get; set; }
        [Inject]
        public LoadSceneSignal loadSceneSignal { get; set; }
        [Inject]
        public SendMatchLoadAnalyticsSignal sendMatchLoadAnalyticsSignal { get; set; }
        [Inject]
        public MatchSceneFullyLoadedSignal matchSceneFullyLoadedSignal { get; set; }
        [Inject]
        public HideLoadingScreenSignal hideLoadingScreenSignal { get; set; }
        [Inject]
        public ITipsService tipsService { get; set; }

        public override void Execute()
        {
            // Returning before Retain and before subscribing ends this call immediately and leaves
            // the load or unload in progress alone.
            if (currentMatchService.matchSceneIsUnloading || currentMatchService.matchSceneIsLoading)
            {
                return;
            }

            Retain();

            // AddOnce subscribes for a single dispatch, so OnHideLoadingScreen, and with it
            // Release, runs once per command.
            hideLoadingScreenSignal.AddOnce(OnHideLoadingScreen);

            //Can only reach match if the user has seen the main menu first
            setHudVisibleStateSignal.Dispatch(true);

            //start match load
            var missionId = this.currentMatchService.currentMatch.vo.match_template_id;

            // When the player is now in a non-FTUE match but an FTUE match still exists, that
            // match is completed as a victory. The success callback is empty and a failure only
            // logs a warning, so loading continues without waiting.
            if (!currentMatchService.IsFtueMatch() && matchService.FtueMatch() != null)
            {
                matchService.CompleteMatch(matchService.FtueMatch().match_id,
                                            MatchServerState.COMPLETED_VICTORY,
                                           null,
                                           false,
                                           (MatchVO match, List<ItemVO> balanceUpdate, List<ItemVO> inventoryItems, List<ItemVO> updatedInventoryItems) =>
                                            {
                                            },
                                            (string errorMessage) =>
                                                Logger.Warn("Ftue Match completion failed"));
            }

            // The three branches below differ in how the loading screen is obtained. It is pushed
            // through navigation when it is not on top, and taken from the prefab database when it
            // already is. The last SetData argument is true only for PVP.
            LoadingScreenView loadingScreenView = null;
            
            // if the loading screen is not on the top of the nav view
            // we pop to main and push it to the nav view manually

            // if the loading screen is on top of the nav view, we don't need to push it to the nav view.
            if (!navigationService.IsViewOnTop(ViewId.LOADING))
            {
                navigationService.PopToMain(false);
                // SetData and the scene load wait for the push to resolve, so in this branch the
                // load starts later than in the other two, and the brick is not hidden here.
                navigationService.PerformNavigationOperation<LoadingScreenView>(new UINavigationInfo(UINavigationOperationType.PUSH, ViewId.LOADING))
                .Then(lsv =>
                {
                    loadingScreenView = lsv;
                    // missionId comes from the current match's template id and indexes
                    // missionData, while match_type is read from the injected MatchVO.
                    loadingScreenView.SetData(missionData[missionId], paramMatchVO.match_type, false);
                    executor.Execute(LoadMatchScene());
                });
            }
            else if (currentMatchService.currentMatch.type != MatchType.PVP)
            {
                var loadingScreenRow = UIPrefabDataBase.ViewByViewId(ViewId.LOADING);
                loadingScreenView = loadingScreenRow.view.GetComponent<LoadingScreenView>();
                loadingScreenView.SetData(missionData[missionId], paramMatchVO.match_type, false);

                brickSetVisibilitySignal.Dispatch(false);
                executor.Execute(LoadMatchScene());
            }
            else
            {
                var loadingScreenRow = UIPrefabDataBase.ViewByViewId(ViewId.LOADING);
                loadingScreenView = loadingScreenRow.view.GetComponent<LoadingScreenView>();
                loadingScreenView.SetData(missionData[missionId], paramMatchVO.match_type, true);

                brickSetVisibilitySignal.Dispatch(false);
                executor.Execute(LoadMatchScene());
            }
        }


        /// <summary>
        /// Dispatches the MATCH scene load and the INIT analytics event, then yields a single null
        /// value to end the coroutine.
        /// </summary>
        private IEnumerator LoadMatchScene()
        {
            loadSceneSignal.Dispatch(GameScene.MATCH);
            sendMatchLoadAnalyticsSignal.Dispatch(MatchLoadAnalyticsState.INIT);
            yield return null;
        }

        private void OnHideLoadingScreen()
        {
            // The loading view is looked up again from the prefab database instead of reusing the
            // instance captured in Execute.
            var loadingScreenRow = UIPrefabDataBase.ViewByViewId(ViewId.LOADING);
            var loadingScreen = loadingScreenRow.view.GetComponent<LoadingScreenView>();
            loadingScreen.Hide();
            Release();
        }
    }
}
