/*
 * Handles shop button clicks. Clicks are ignored while a match is running. Otherwise the shop
 * signal is sent with the view's start position, either at once or inside a fade: the screen fades
 * in, the signal fires after fadeDuration, and the fade-out starts after a further pauseDuration.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace RalveZa
{
	public class ShopButtonMediator : ListenerMediator
	{
		[Inject]
		public ShopButtonView view { get; set; }

		[Inject]
		public ShowShopSignal showShopSignal { get; set; }

		[Inject]
        public INavigationService navigationService { get; set; }

        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }

        [Inject]
        public IAudioService audioService { get; set; }

        [Inject]
        public IFadeToBlackService fadeToBlackService { get; set; }

        protected override void RegisterListeners() {
            base.RegisterListeners();
            RegisterListener(view.button.onClickedSignal, OnShopButtonClicked);
        }

        private void OnShopButtonClicked(BasicButtonView input)
        {
            if (currentMatchService.currentMatch != null) return;

            if (view.fadeToBlack) {
                StartCoroutine(NavigateWithFade());
            } else {
                showShopSignal.Dispatch(view.startPos);
            }
        }

        /// <summary>
        /// With the default 0.2 second durations, the signal fires at 0.2 seconds and the fade-out
        /// starts at 0.4 seconds.
        /// </summary>
        IEnumerator NavigateWithFade () {
            fadeToBlackService.FadeIn(view.fadeDuration);
            yield return new WaitForSeconds(view.fadeDuration);

            showShopSignal.Dispatch(view.startPos);

            yield return new WaitForSeconds(view.pauseDuration);
            fadeToBlackService.FadeOut(view.fadeDuration);
        }
    }
}
