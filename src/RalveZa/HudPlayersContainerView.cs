/*
 * Owns the two player bars of the match HUD and handles their show and hide animations. Init binds
 * each bar to its player state. Animation events show or hide both bars. During the transition
 * each bar is moved under its clipping panel, and when the transition ends it returns under its
 * anchor and the panel is switched off. Hiding also dispatches signals that set engines on, play
 * the stored exit animation and hard-clear speech.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
    /// <summary> Player items UI display, handles value presentation in HUD, like profile picture, names, health level, etc</summary>
    [RequireComponent(typeof(UIWidget))]
    public class HudPlayersContainerView : View
    {
        public HudPlayerContainerView player1;
        public UIPanel player1ClipperPanel;
        public UIWidget player1Anchor;
        public HudPlayerContainerView player2;
        public UIPanel player2ClipperPanel;
        public UIWidget player2Anchor;
        public TriggerIDComponent brickOffScreenMarker;

        /// <summary>
        /// Exit animation played on hide; MatchHudHide unless SetBrickExitAnimation replaced it
        /// before that.
        /// </summary>
        private BrickAnimID exitAnimationId = BrickAnimID.MatchHudHide;

        [Inject] public BrickPlayAnimSignal brickPlayAnimSignal { get; set; }
        [Inject] public BrickClearSpeechSignal brickClearSpeechSignal { get; set; }
        [Inject] public BrickSetEnginesOnSignal brickSetEnginesOnSignal { get; set; }

        public UIWidget widget { get; private set; }
        public BasePresentableView presentableView { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            widget = GetComponent<UIWidget>();
            presentableView = GetComponent<BasePresentableView>();
        }

        public void Init(PlayerStateModel playerState1, PlayerStateModel playerState2, bool hqHealthBarsEnabled)
        {
            player1.Init(playerState1, hqHealthBarsEnabled);
            player2.Init(playerState2, hqHealthBarsEnabled);
        }

        public void SetBrickExitAnimation(BrickAnimID exitAnimID)
        {
            exitAnimationId = exitAnimID;
        }

        void AnimEvent_PresentPlayerBars()
        {
            SetPlayerBarVisibility(player1, true, player1ClipperPanel, player1Anchor);
            SetPlayerBarVisibility(player2, true, player2ClipperPanel, player2Anchor);
        }

        void AnimEvent_HidePlayerBars()
        {
            // These signals go out before the bars start hiding.
            brickSetEnginesOnSignal.Dispatch(true);
            brickPlayAnimSignal.Dispatch(exitAnimationId);
            brickClearSpeechSignal.Dispatch(BrickClearSpeechType.Hard);
            SetPlayerBarVisibility(player1, false, player1ClipperPanel, player1Anchor);
            SetPlayerBarVisibility(player2, false, player2ClipperPanel, player2Anchor);
        }

        void SetPlayerBarVisibility(HudPlayerContainerView playerBar, bool visibility, UIPanel clipperPanel, UIWidget anchor)
        {
			// Collected once, inactive widgets included, and reused by the completion callback
			// after reparenting.
			UIWidget[] playerBarWidgets = playerBar.GetComponentsInChildren<UIWidget>(true);
			 
            clipperPanel.gameObject.SetActive(true);
			// NGUI widgets cache their panel, so each is told its parent changed and the panel is
			// refreshed to clip them.
			playerBar.transform.parent = clipperPanel.transform;
			foreach (var widget in playerBarWidgets)
			{
				widget.ParentHasChanged();
			}
			clipperPanel.Refresh();

            // The callback runs whether or not the animation completed; it always restores the
            // anchor parent and switches the clipping panel off.
            playerBar.presentableView.SetVisible(visibility, true, (bool animWasCompleted) => 
            {
				playerBar.transform.parent = anchor.transform;
				foreach (var widget in playerBarWidgets)
				{
					widget.ParentHasChanged();
				}
				clipperPanel.Refresh();
                clipperPanel.gameObject.SetActive(false);
            });
        }
    }
}
