/*
 * Connects the mascot's signals to its view, its model and the HUD. Most signals go straight to
 * view methods. A few handlers add logic: they gate visibility on an enabled flag, unpack move
 * parameters, resolve marker IDs through the trigger ID service, and forward match timer calls to
 * the HUD's timer view. Listener registration reads view and view.brickModel, so the injected view
 * must already be in place when RegisterListeners runs.
 */
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Routes mascot signals to the view and keeps visibility consistent with the enabled flag.
    /// </summary>
    public class BrickMediator : ListenerMediator
    {
		[Inject] public BrickView view { get; set; } 

        [Inject] public ITriggerIDService triggerIdService { get; set; }

        [Inject] public BrickSetVisibilitySignal brickSetVisibilitySignal { get; set; }
        [Inject] public BrickSetEnabledSignal brickSetEnabledSignal { get; set; }
        [Inject] public BrickSetClickableSignal brickSetClickableSignal { get; set; }
        [Inject] public BrickSetSceneSignal brickSetSceneSignal { get; set; }
        [Inject] public BrickPlayAnimSignal brickPlayAnimSignal { get; set; }
        [Inject] public BrickMechPlayAnimTriggerSignal brickModelPlayAnimTriggerSignal { get; set; }
        [Inject] public BrickSetSpeechSignal brickSetSpeechSignal { get; set; }
        [Inject] public BrickClearSpeechSignal brickClearSpeechSignal { get; set; }
        [Inject] public BrickMoveToPositionSignal brickMoveToPositionSignal { get; set; }
        [Inject] public BrickMoveToMarkerSignal brickMoveToMarkerSignal { get; set; }
        [Inject] public BrickFinishCurrentAnimSignal brickFinishCurrentAnimSignal { get; set; }
        [Inject] public BrickSetEmotionSignal brickSetEmotionSignal { get; set; }
        [Inject] public BrickSetEyeColorSignal brickSetEyeColorSignal { get; set; }
        [Inject] public BrickSetPlayerEyeColorSignal brickSetPlayerEyeColorSignal { get; set; }
        [Inject] public BrickSetEnginesOnSignal brickSetEnginesOnSignal { get; set; }
        [Inject] public BrickMatchTimerStartedSignal brickMatchTimerStartedSignal { get; set; }
        [Inject] public BrickMatchTimerEndedSignal brickMatchTimerEndedSignal { get; set; }
        [Inject] public BrickMatchTimerUpdatedSignal brickMatchTimerUpdatedSignal { get; set; }
        [Inject] public HudEndTurnLaserActivatedSignal hudEndTurnLaserActivatedSignal { get; set; }
        [Inject] public IMessageService messageService { get; set; }
        [Inject] public IAudioService audioService { get; set; }

        private static AudioInfoVO audioInfoBrickTalking_0;
        private static AudioInfoVO audioInfoBrickTalking_1;
        private static AudioInfoVO audioInfoBrickTalking_2;
        private static AudioInfoVO audioInfoBrickTalking_3;
        private static AudioInfoVO audioInfoBrickTalking_4;
        private static AudioInfoVO audioInfoBrickHappy_1;
        private static AudioInfoVO audioInfoBrickHappy_2;
        private static AudioInfoVO audioInfoBrickHappy_3;
        private static AudioInfoVO audioInfoBrickDefeated_1;
        private static AudioInfoVO audioInfoBrickDefeated_2;
        private static AudioInfoVO audioInfoBrickDefeated_3;

        private static AudioInfoVO[] brickTalkingAudioInfos;
        private static AudioInfoVO[] brickHappyAudioInfos;
        private static AudioInfoVO[] brickDefeatedAudioInfos;

        /// <summary>
        /// Requested visibility is remembered while disabled and applied once enabled again.
        /// </summary>
        private bool isVisible = false;
        /// <summary>
        /// This starts as true, so visibility requests apply at once until the mascot is disabled.
        /// </summary>
        private bool isEnabled = true;

        private bool hasConfiguredAudioInfos = false;

        public BrickMediator() {}

		protected override void RegisterListeners()
		{
			base.RegisterListeners();
			
            // Visibility and enabled state both go through handlers here, because they share the
            // isVisible and isEnabled flags.
            RegisterListener<bool>(brickSetVisibilitySignal, OnBrickSetVisibility);
            RegisterListener<bool>(brickSetEnabledSignal, OnBrickSetEnabled);
            RegisterListener<bool>(brickSetClickableSignal, OnBrickSetClickable);
            // Method groups are bound here. The signal reaches the view directly, and the mediator
            // keeps no state for it.
            RegisterListener<BrickScene>(brickSetSceneSignal, view.SetCurrentScene);
            RegisterListener<BrickAnimID>(brickPlayAnimSignal, view.PlayAnim);
            // view.brickModel is evaluated once at registration, so these delegates stay bound to
            // the model instance that existed then.
            RegisterListener<string>(brickModelPlayAnimTriggerSignal, view.brickModel.PlayBrickAnimTrigger);
            RegisterListener<BrickSpeechParams>(brickSetSpeechSignal, view.SetSpeech);
            RegisterListener<BrickClearSpeechType>(brickClearSpeechSignal, view.ClearSpeech);
            RegisterListener<BrickMoveParams>(brickMoveToPositionSignal, OnMoveToPosition);
            RegisterListener<BrickMoveToMarkerParams>(brickMoveToMarkerSignal, OnMoveToMarker);
            RegisterListener(brickFinishCurrentAnimSignal, view.FinishCurrentAnimation);
            RegisterListener<BrickEmotion>(brickSetEmotionSignal, view.SetEmotion);
            RegisterListener<Color>(brickSetEyeColorSignal, view.brickModel.SetEyeColor);
            RegisterListener<bool>(brickSetPlayerEyeColorSignal, view.brickModel.SetEyeColorBasedOnActivePlayer);
            RegisterListener<bool>(brickSetEnginesOnSignal, view.brickModel.SetEnginesActive);
            RegisterListener<BrickTimerParams>(brickMatchTimerStartedSignal, OnMatchTimerStarted);
            RegisterListener(brickMatchTimerEndedSignal, OnMatchTimerEnded);
            RegisterListener<float>(brickMatchTimerUpdatedSignal, OnMatchTimerUpdated);
            RegisterListener<PlayerStateModel, int>(hudEndTurnLaserActivatedSignal, view.brickModel.OnLaserActivated);
		}
			
		protected override void OnConfigReady()
		{
			base.OnConfigReady();

            // View initialization waits until config is ready, not just until registration.
            view.Init();

		}

        private void OnBrickSetVisibility(bool visibility)
        {
            // The request is stored even while the mascot is disabled, so a later enable can apply
            // it.
            isVisible = visibility;

            if(isEnabled)
            {
                this.view.SetVisibility(visibility);
            }
        }

        /// <summary>
        /// Disabling hides regardless of requested visibility; re-enabling restores it only if
        /// visible was requested.
        /// </summary>
        private void OnBrickSetEnabled(bool enabled)
        {
            isEnabled = enabled;

            if(!isEnabled)
            {
                // Disabling leaves isVisible unchanged, which is what lets re-enabling restore the
                // last requested state.
                this.view.SetVisibility(false);   
            }
            else if(isVisible)
            {
                this.view.SetVisibility(true);
            }
        }

        private void OnBrickSetClickable(bool enabled)
        {
            // This flag gates only the press sound and animation in BrickButtonMediator. A release
            // still dispatches the tap.
            view.tapAnimsEnabled = enabled;
        }

        private void OnMoveToPosition(BrickMoveParams moveParams)
        {
            // The animated flag picks MoveToPosition over an immediate SetPosition, and onComplete
            // is passed through in both cases.
            if(moveParams.animated)
            {
                // The same position is passed for both position arguments in both branches.
                view.MoveToPosition(moveParams.position, moveParams.position, moveParams.onComplete);
            }
            else
            {
                view.SetPosition(moveParams.position, moveParams.position, moveParams.onComplete);
            }
        }

        private void OnMoveToMarker(BrickMoveToMarkerParams moveParams)
        {
            // A missing marker still invokes onComplete so callers waiting on the move aren't left
            // hanging, then logs an error.
            GameObject marker = triggerIdService.GetWidgetByID(moveParams.markerId);

            // The look-at marker is looked up even when the main marker is missing. A missing
            // look-at marker becomes a null transform instead of an error.
            GameObject lookAtMarker = triggerIdService.GetWidgetByID(moveParams.lookAtMarkerId);

            if(marker == null)
            {
                if(moveParams.onComplete != null)
                {
                    moveParams.onComplete();
                }
                Logger.Error(string.Format("Could not find marker with ID '{0}'", moveParams.markerId));
                return;
            }

            // The animated flag and the callback go to the view unchanged, so the view decides
            // when onComplete fires on success.
            view.MoveToMarker(marker.transform, moveParams.animated, lookAtMarker != null ? lookAtMarker.transform : null, moveParams.onComplete);
        }

        /// <summary>
        /// The match timer signals are forwarded unchanged to the timer view in the HUD.
        /// </summary>
        private void OnMatchTimerStarted(BrickTimerParams timerParams)
        {
            // The HUD and its timer view are reached through the view on every call, not cached.
            view.brickHUD.matchTimerView.StartTimer(timerParams.duration, timerParams.progressPresentTime, timerParams.countdownPresentTime);
        }

        private void OnMatchTimerEnded()
        {
            view.brickHUD.matchTimerView.EndTimer();
        }

        private void OnMatchTimerUpdated(float duration)
        {
            // The float is passed as-is to UpdateTimer, which decides how to read it.
            view.brickHUD.matchTimerView.UpdateTimer(duration);
        }
    }
}
