/*
 * Decides what a back-button press does from the top view's metadata, then dispatches the matching
 * signal or navigation call. When back handling is turned off on the navigation service, only an
 * Android press does anything, and it requests a quit. Otherwise an open player profile panel is
 * closed, and that uses up the press. If no panel is open, the top view's function is chosen and
 * run by PerformBackButtonAction. An Android press uses the view's Android function once the
 * tutorial keycard exists, and Quit before that. If there is no top view, or the action handles
 * nothing, the home signal is dispatched as a fallback.
 */
using strange.extensions.command.impl;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    public class BackButtonClickedCommand : Command
    {
        public enum EBackButtonType
        {
            Normal, Android, Unknown
        }

        /// <summary>
        /// Set in Execute and read by PerformBackButtonAction. Each run resets it to HQ before
        /// anything else.
        /// </summary>
        EBackButtonFunc backButtonFunc;

        [Inject]
        public ShowHomeSignal goToHQMenuSignal { get; set; }

        [Inject]
        public GoBackSignal goBackSignal { get; set; }

        [Inject]
        public SurrenderMatchSignal surrenderMatchSignal { get; set; }

        [Inject]
        public TogglePauseMenuSignal togglePauseMenuSignal { get; set; }

        [Inject]
        public QuitRequestSignal quitRequestSignal { get; set; }

        [Inject]
        public INavigationService navigationService { get; set; }

        [Inject]
        public IInventoryService inventoryService { get; set; }

        /// <summary>
        /// Injected with each dispatch. An Android press changes both the disabled path and which
        /// function is chosen.
        /// </summary>
        [Inject]
        public EBackButtonType buttonType { get; set; }

        public override void Execute()
        {
            // Default value in case no view is found
            backButtonFunc = EBackButtonFunc.HQ;

            if (!navigationService.backButtonCommandEnabled)
            {
                if (buttonType == EBackButtonType.Android)
                {
                    quitRequestSignal.Dispatch();
                }

                return;
            }

            bool executedByView = false;

            UIViewControllerMetaData topController = navigationService.GetTopViewMeta();

            if (topController != null && topController.view != null)
            {
                // Check if the player profile detail is open to close it when the back button is used.
                InfoBarView infoBar = UIPrefabDataBase.ViewByViewId(ViewId.INFO_BAR).view.GetComponent<InfoBarView>();
                // The profile panel is looked up under the info bar's prefab view, not under the
                // top view. It is found the same way whichever view is on top.
                PlayerProfileDetailView playerProfile = infoBar.GetComponentInChildren<PlayerProfileDetailView>();
                
                if (playerProfile != null && playerProfile.info.activeInHierarchy)
                {
                    playerProfile.Hide();
                    // Closing the profile uses up the press, so neither a view action nor the home
                    // fallback follows.
                    return;
                }
                
                backButtonFunc = topController.backButtonFunc;

                if (buttonType == EBackButtonType.Android)
                {
                    bool tutorialComplete = inventoryService.KeycardExists("tutorials_complete");
                    // Until the tutorial keycard exists, every Android press becomes Quit,
                    // whatever the view has configured.
                    backButtonFunc = tutorialComplete ? topController.androidBackButtonFunc : EBackButtonFunc.Quit;
                }
                
                executedByView = PerformBackButtonAction(topController);
            } 

            if (!executedByView)
            {
                goToHQMenuSignal.Dispatch();
            }
        }

        /// <summary>
        /// Returns true when the chosen function was handled here, and false sends Execute to the
        /// home fallback. CodeHQ returns false when no View on the top view's object implements
        /// IBackButtonEnabledView. Any function missing from the switch, such as HQ, also returns
        /// false.
        /// </summary>
        private bool PerformBackButtonAction(UIViewControllerMetaData metaData)
        {
            switch (backButtonFunc)
            {
                case EBackButtonFunc.CodeHQ:
                    View[] views = metaData.view.gameObject.GetComponents<View>();
                    foreach (View view in views)
                    {
                        // Only the first matching view component handles the press. Later
                        // components are not asked.
                        if (view && view is IBackButtonEnabledView)
                        {
                            ((view as IBackButtonEnabledView)).DispatchBackButtonSignal();
                            return true;
                        }
                    }
                    
                    break;
                case EBackButtonFunc.Back:
                    goBackSignal.Dispatch();
                    return true;
                case EBackButtonFunc.TogglePauseMenu:
                    togglePauseMenuSignal.Dispatch();
                    return true;
                case EBackButtonFunc.None:
                    // None counts as handled, so the press is swallowed without the home fallback.
                    return true;
                case EBackButtonFunc.Quit:
                    quitRequestSignal.Dispatch();
                    return true;
                case EBackButtonFunc.Settings:
                    navigationService.PushModalView(ViewId.GAME_SETTINGS);
                    return true;
                case EBackButtonFunc.Surrender:
                    surrenderMatchSignal.Dispatch();
                    return true;
            }

            return false;
        }
    }
}
