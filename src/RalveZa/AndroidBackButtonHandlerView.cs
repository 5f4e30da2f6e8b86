/*
 * Handles a back-button press by closing the first kind of open UI it finds, and runs a fallback
 * action only when nothing was closed. DispatchBackButtonSignal checks three kinds in order:
 * active UnitMoreInfoView objects, then closable tracked views, then the tier rewards view. One
 * isSomethingFinished flag carries the result through these steps, so each later step is skipped
 * once something has closed. The three IfNoneVisible flags choose which signals the fallback
 * dispatches.
 */
namespace RalveZa
{
    using strange.extensions.mediation.impl;
    using UnityEngine;
    using System.Collections.Generic;

    public class AndroidBackButtonHandlerView : View, IBackButtonEnabledView
    {
        [Inject]
        public QuitRequestSignal quitRequestSignal { get; set; }

        [Inject]
        public GoBackSignal goBackSignal { get; set; }

		[Inject]
		public ShowHomeSignal goToHQMenuSignal{ get; set; }

        [Inject]
        public SurrenderMatchSignal surrenderMatchSignal { get; set; }

        [Inject]
        public IInputService inputService { get; set; }

        public List<GameObject> viewsToTrack;
        public bool quitIfNoneVisible = false;
        public bool backIfNoneVisible = false;
        public bool surrenderIfNoneVisible = false;

        public TierProgressionView tierView;

        public void DispatchBackButtonSignal()
        {
            bool isSomethingFinished = false;

            // Every UnitMoreInfoView in the scene is checked, and all active ones are hidden on
            // the same press, not just one.
            UnitMoreInfoView[] unitInfoViews = FindObjectsOfType<UnitMoreInfoView>();
            foreach(UnitMoreInfoView uInfo in unitInfoViews)
            {
                if (uInfo.gameObject.activeInHierarchy)
                {
                    uInfo.gameObject.SetActive(false);
                    isSomethingFinished = true;
                }
            }

            // Every qualifying tracked view is closed in this one pass. A BasePresentableView is
            // hidden through its own HideView, and other objects are deactivated directly.
            if (viewsToTrack.Count > 0 && !isSomethingFinished)
            {
                foreach (GameObject view in viewsToTrack)
                {
                    bool viewCanBeClosed = true;

                    //Widgets should be have a basepresentable and/or be hidden to be hidden by android back button
					UIWidget wid = view.GetComponent<UIWidget>();
                    // A widget at zero alpha counts as already hidden, so it is not closed and
                    // does not use up the press, even while active.
                    if(wid != null && wid.alpha == 0f)
                        viewCanBeClosed = false;
                    
                    if (view.activeInHierarchy && viewCanBeClosed)
                    {
                        BasePresentableView viewToClose = view.GetComponent<BasePresentableView>();
                        if (viewToClose != null)
                        {
                            viewToClose.HideView();
                        }
                        else
                        {
                            view.SetActive(false);
                        }
                        isSomethingFinished = true;
                    }
                }
            }
            if (tierView != null && !isSomethingFinished && tierView.tierRewardsView != null)
            {
                if (tierView.tierRewardsView.gameObject.activeInHierarchy)
                {
                    tierView.OnTierDismissed();
                    isSomethingFinished = true;
                }
            }

            // The fallbacks are separate checks, so setting more than one IfNoneVisible flag
            // dispatches each matching signal on the same press.
            if (!isSomethingFinished)
            {
                if (quitRequestSignal != null && quitIfNoneVisible)
                {
                    quitRequestSignal.Dispatch();
                }
                
                if (goToHQMenuSignal != null && backIfNoneVisible)
                {
                    goToHQMenuSignal.Dispatch();
                }

                if (surrenderMatchSignal != null && surrenderIfNoneVisible)
                {
                    // A missing input service counts as no filter. While a filter is active the
                    // surrender is not dispatched.
                    bool filterActive = inputService != null ? inputService.IsFilterActive() : false;
                    if(filterActive)
                        return;
                    
                    surrenderMatchSignal.Dispatch();
                }
            }
        }
    }
}
