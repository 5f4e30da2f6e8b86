/*
 * Connects the loading screen view to game signals and player input. Signals set the status text,
 * toggle the cancel button and start a tap-to-continue prompt. The tap handler then restores the
 * loading state and dispatches a completion signal. The cancel button and the back button both
 * dispatch a local-player matchmaking cancel; the back button does so only while the cancel button
 * is active in the hierarchy. Widget setup waits until configuration is ready.
 */
using UnityEngine;

namespace RalveZa
{
    public class LoadingScreenMediator : ListenerMediator
    {
        [Inject]
        public LoadingScreenView view { get; set; }

        [Inject]
        public ITapScreenService tapScreenService { get; set; }

        [Inject]
        public IOperationExecutor operationExecutor { get; set; }

        [Inject]
        public LoadingScreenShowTapToContinueSignal loadingScreenShowTapToContinueSignal { get; set; }

        [Inject]
        public LoadingScreenTapToContinueDoneSignal loadingScreenTapToContinueDoneSignal { get; set; }

        [Inject]
        public LoadingScreenSetTextSignal loadingScreenSetTextSignal { get; set; }

        [Inject]
        public LoadingScreenSetButtonVisibleSignal loadingScreenSetButtonVisible { get; set; }

        [Inject]
        public ViewBackButtonActivationSignal viewBackButtonActivationSignal { get; set; }

        [Inject]
        public CancelMatchmakingSignal cancelMatchmaking { get; set; }

        [Inject]
        public IAudioService audioService { get; set; }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();
            RegisterListener(loadingScreenShowTapToContinueSignal, OnShowTapToContinue);
            RegisterListener(loadingScreenSetTextSignal, OnSetStatusText);
            RegisterListener(loadingScreenSetButtonVisible, OnSetButtonVisible);
            // The cancel button's own click signal is registered here, so the injected view and
            // its cancelButton must exist by the time listeners are registered.
            RegisterListener(view.cancelButton.onClickedSignal, OnButtonClicked);
            RegisterListener(viewBackButtonActivationSignal, OnAndroidBackButtonClicked);
        }

        protected override void OnConfigReady()
        {
            view.Init();
        }

        private void OnShowTapToContinue()
        {
            view.ShowStatusText("WAIT_ON_TAP_TO_CONTINUE");
            view.SetTapIndicatorVisible(true);
            // OnScreenClick is set as the tap callback before the wait starts; it is the handler
            // that ends the prompt and dispatches the done signal.
            tapScreenService.SetTapCallback(OnScreenClick);
            operationExecutor.Execute(tapScreenService.WaitForScreenToBeTapped());
            view.HideLoadingIndicator();
        }

        private void OnScreenClick()
        {
            // Clearing the callback first detaches this handler, so the done signal goes out once
            // per prompt until OnShowTapToContinue registers it again.
            tapScreenService.SetTapCallback(null);
            view.ShowStatusText("QUICK_MATCH_INITIALIZING");
            view.SetTapIndicatorVisible(false);
            view.ShowLoadingIndicator();
            loadingScreenTapToContinueDoneSignal.Dispatch();
        }

        private void OnSetStatusText(string text)
        {
            view.ShowStatusText(text);
        }

        private void OnSetButtonVisible(bool value, bool showCancelMessage)
        {
            view.SetCancelButton(value, showCancelMessage);
        }

        private void OnButtonClicked(BasicButtonView basicButtonView)
        {
            cancelMatchmaking.Dispatch(EnumCancelMatchmakingRequester.LocalPlayer);
        }

        private void OnAndroidBackButtonClicked()
        {
            // The back button counts as a cancel only while the cancel option is actually on
            // screen.
            if (view.cancelButton.gameObject.activeInHierarchy)
            {
                cancelMatchmaking.Dispatch(EnumCancelMatchmakingRequester.LocalPlayer);
            }
        }

    }
}
