/*
 * Leaves a match and sends the player on. Execute stops the battle network if it is running,
 * applies any balance update, and caches inventory items that have an item id. It then shows a
 * black background camera and picks one of two paths. Both hide the match HUD, reset the stack to
 * the match unload view, and wait for that view to finish presenting before unloading the match.
 * With a next match, that match goes to the unload and the unload view is popped afterward.
 * Otherwise, after the unload, an unfinished FTUE flow may start its next mission, or the stack is
 * reset to a destination view.
 */
using System;
using System.Linq;
using strange.extensions.command.impl;
using UnityEngine;

namespace RalveZa
{
    public class ExitMatchCommand : Command
    {
        private const float fadeDuration = 0.2f;

        [Inject]
        public ExitMatchSignalParams exitParams { get; set; }

        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }

        [Inject]
        public UpdateBalanceSignal updateBalanceSignal { get; set; }

        [Inject]
        public IInventoryService inventoryService { get; set; }

        [Inject]
        public INavigationService navigationService { get; set; }

        [Inject]
        public IRewardsService rewardsService { get; set; }

        [Inject]
        public IFadeToBlackService fadeToBlackService { get; set; }

        [Inject]
        public IOperationExecutor executor { get; set; }

        [Inject]
        public UINavigationSignal uiNavigationSignal { get; set; }

        [Inject]
        public UpdateExperienceVisualSignal updateExperienceVisualSignal { get; set; }

        [Inject]
        public IUnitInventoryService unitInventory { get; set; }

        [Inject]
        public BrickPlayAnimSignal brickPlayAnimSignal { get; set; }

        [Inject]
        public BrickSetVisibilitySignal brickSetVisibilitySignal { get; set; }

        [Inject]
        public CampaignNodeSelectedSignal campaignNodeSelectedSignal { get; set; }

        [Inject]
        public ICampaignService campaignService { get; set; }

        [Inject]
        public IMissionDataProvider missionData { get; set; }

        [Inject]
        public IMatchService matchService { get; set; }

        [Inject]
        public IBattleNetworkService battleNetworkService { get; set; }

        [Inject]
        public ReloadInitialScreenSignal reloadInitialScreenSignal { get; set; }

        public override void Execute()
        {
            // Keeps the command alive through the chain of HUD hide, navigation and unload
            // callbacks. Release is called at the end of the unload callbacks.
            Retain();

            if (battleNetworkService.isRunning)
            {
                battleNetworkService.Stop();
            }

            if (exitParams.balanceUpdate != null)
            {
                updateBalanceSignal.Dispatch(exitParams.balanceUpdate, false);
            }

            if (exitParams.inventoryItems != null)
            {
                // Items with a null or empty item_id are dropped before caching. An empty list is
                // still passed on.
                inventoryService.AddItemsToCache(exitParams.inventoryItems.Where(i => !String.IsNullOrEmpty(i.item_id)).ToList());
            }

            // while hiding the match hud and unloading the match scene, we show a black background
            GameObject blackBackground = GameObject.Find("BlackBackgroundCamera");
            // The lookup can return null, and then no background object is touched.
            if (blackBackground != null)
            {
                blackBackground.SetActive(true);
            }

            if (exitParams.nextMatch != null)
            {
                LoadNextMatch();
            }
            else
            {
                ExitAndGoToView();
            }
        }

        private void LoadNextMatch()
        {
            HideMatchHud(delegate()
            {
                // The match must not unload before the unload view has finished presenting, so the
                // next step is hooked once to its onPresented.
                navigationService.PopToMainAndPushView(ViewId.MATCH_UNLOAD).Then(() =>
                {
                    BasePresentableView currentView = navigationService.GetTopViewMeta().presentable;
                    currentView.onPresented.AddOnce(OnLoadNextMatchUIHidden);
                });
            });
        }

        private void OnLoadNextMatchUIHidden()
        {
            // The next match is passed to the unload call. Popping the modal and releasing both
            // wait until the unload reports done.
            currentMatchService.UnloadCurrentMatch(exitParams.nextMatch, delegate()
            {
                navigationService.PopModalView();
                Release();
            });
        }

        private void ExitAndGoToView()
        {
            bool showingResults = navigationService.IsViewOnTop(ViewId.RESULTS);

            HideMatchHud(delegate()
            {
                navigationService.PopToMainAndPushView(ViewId.MATCH_UNLOAD).Then(() =>
                {
                    BasePresentableView currentView = navigationService.GetTopViewMeta().presentable;
                    currentView.onPresented.AddOnce(delegate()
                    {
                        brickSetVisibilitySignal.Dispatch(false);

                        currentMatchService.UnloadCurrentMatch(null, delegate()
                        {
                            // if this was an FTUE match and there are more matches to play, load the next
                            if (exitParams.exitMatchReason == ExitMatchReason.FtueFlow && !GameProperties.skipTutorials && !inventoryService.KeycardExists("ftue_complete"))
                            {
                                string ftueMissionId = campaignService.NextFtueMissionId();

                                if (!String.IsNullOrEmpty(ftueMissionId))
                                {
                                    matchService.CreateMissionMatch(ftueMissionId, true);
                                    return;
                                }
                            }

                            navigationService.PopToMainAndPushView(DestinationView(exitParams.exitMatchReason));
                            Release();
                        });
                    });
                });
            });
        }

        /// <summary>
        /// A tier change since the last view comes before the reason and leads to progression.
        /// Otherwise PracticeBackButton goes to deck management, and every other reason goes to
        /// headquarters.
        /// </summary>
        private ViewId DestinationView(ExitMatchReason exitMatchReason)
        {
            if (rewardsService.HasTierChangedSinceLastView())
            {
                return ViewId.PROGRESSION;
            }
            
            switch(exitMatchReason)
            {
                case ExitMatchReason.CancelMatchMaker:
                case ExitMatchReason.RematchPvP:
                {
                    return ViewId.HEADQUARTERS;
                }
                case ExitMatchReason.PVEBackButton:
                {
                    return ViewId.HEADQUARTERS;
                }
                case ExitMatchReason.PracticeBackButton:
                {
                    return ViewId.DECK_COLLECTION_MANAGEMENT;
                }
                default:
                {
                    return ViewId.HEADQUARTERS;
                }

            }
        }

        /// <summary>
        /// Runs onComplete after the HUD's hide call reports back, whatever animWasCompleted says.
        /// If the HUD has no presentable, onComplete runs at once.
        /// </summary>
        private void HideMatchHud(Action onComplete)
        {
            UIViewControllerMetaData matchHudViewData = UIPrefabDataBase.ViewByViewId(ViewId.MATCHHUD);

            if (matchHudViewData.presentable != null)
            {
                matchHudViewData.presentable.HideView(true, delegate (bool animWasCompleted)
                {
                    onComplete();
                });
            }
            else
            {
                onComplete();
            }
        }
    }
}
