/*
 * Turns taps on a deep-link button into a DeepLinkSignal dispatch that carries the view's
 * navigation info. OnRegister installs a default condition handler. The click listener checks that
 * condition and that the target view isn't already on top. It then either dispatches at once or
 * runs a coroutine that fades to black, dispatches, pauses and fades back out.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa
{
    public class DeepLinkButtonMediator : ListenerMediator
    {
        [Inject]
        public DeepLinkButtonView view { get; set; }

        [Inject]
        public INavigationService navigationService { get; set; }

        [Inject]
        public DeepLinkSignal deepLinkSignal { get; set; }

        [Inject]
        public IFadeToBlackService fadeToBlackService { get; set; }

        private bool isFirstTap = true;

        public override void OnRegister()
        {
            base.OnRegister();

            // Keeps a handler the view already set and otherwise falls back to
            // NavigationConditionFullfilled, so by default a tap navigates only while the view
            // component is enabled.
            view.navigationConditionHandler = view.navigationConditionHandler == null
                ? NavigationConditionFullfilled
                : view.navigationConditionHandler;
        }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();

            RegisterListener(view.buttonView.onClickedSignal, OnDeepLinkButtonClicked);
        }

        private void OnDeepLinkButtonClicked(BasicButtonView input)
        {
            // A tap whose target view is already on top does nothing, so repeated taps don't push
            // the same view again.
            if ((view.navigationConditionHandler == null || view.navigationConditionHandler()) &&
                !navigationService.IsViewOnTop(view.navigationInfo.viewId))
            {
                if (!view.fadeToBlack)
                {
                    this.deepLinkSignal.Dispatch(view.navigationInfo);
                }
                else
                {
                    StartCoroutine(NavigateWithFade());
                }
            }
        }

        protected virtual bool NavigationConditionFullfilled()
        {
            return view.enabled;
        }

        /// <summary>
        /// The dispatch waits fadeDuration so the fade-in finishes first. Only the mediator's first
        /// faded navigation uses firstPauseDuration; later ones use pauseDuration. With the
        /// defaults a tap takes 0.2 s fade, 0.2 s pause, then a 0.2 s fade-out.
        /// </summary>
        private IEnumerator NavigateWithFade()
        {
            fadeToBlackService.FadeIn(view.fadeDuration, 0);
            yield return new WaitForSeconds(view.fadeDuration);

            deepLinkSignal.Dispatch(view.navigationInfo);
            yield return new WaitForSeconds(isFirstTap ? view.firstPauseDuration : view.pauseDuration);
            isFirstTap = false;
            fadeToBlackService.FadeOut(view.fadeDuration, 0);
        }
    }
}
