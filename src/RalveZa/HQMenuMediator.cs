/*
 * Sets up the home menu when its configuration is ready. It announces the start, begins the home
 * music, shows the player's cred and tier, and schedules delayed level-up, news and background
 * steps through coroutines. It also hides the views listed for hiding on entry, and keeps the cred
 * and tier labels in step with cred change notifications. The menu's presented and hiding events
 * and the home visibility toggle signal all route through ChangeBrickVisibility, which dispatches
 * the brick signals.
 */
using UnityEngine;
using System.Collections;

namespace RalveZa
{

    public class HQMenuMediator : ListenerMediator
    {

        /// <summary>
        /// Set by the first OnConfigReady. While it is non-null, later calls do not start the music
        /// again.
        /// </summary>
        private AudioHandle musicHandel;

        [Inject]
        public HQMenuView view { get; set; }
		[Inject]
		public HqPresentedSignal hqPresentedSignal { get; set; }
        [Inject]
		public INavigationService navigationService { get; set; }
		[Inject] 
		public IUnitInventoryService unitInventoryService { get; set; }
        [Inject]
        public IAudioService audioService { get; set; }
        [Inject]
        public IUnitDataProvider unitData { get; set; }
        [Inject]
        public IMessagePortalService messagePortalService { get; set; }
        [Inject]
		public ILoginCalendarService loginCalendarService { get; set; }

        [Inject]
        public BrickSetVisibilitySignal brickSetVisibilitySignal{get;set;}
        [Inject]
        public BrickSetSceneSignal brickSetSceneSignal { get; set; }
        [Inject]
        public BrickMoveToMarkerSignal brickMoveToMarkerSignal { get; set; }
        [Inject]
        public BrickPlayAnimSignal brickPlayAnimSignal { get; set; }
        [Inject]
        public BrickSetSpeechSignal brickSetSpeechSignal { get; set; }
        [Inject]
        public IQuestService questService { get; set; }
        [Inject]
        public ToggleHomeTappiVisibilitySignal toggleHomeTappiVisibilitySignal { get; set; }
        [Inject]
        public IXPService xpService { get; set; }

        [Inject]
        public IInputService inputService { get; set; }
        [Inject]
        public IInventoryService inventoryService { get; set; }

        [Inject]
        public ISparkProfileDataProvider sparkProfileData { get; set; }

        [Inject]
        public CredChangeNotificationSignal credChangeNotificationSignal { get; set; }
        [Inject]
        public ICredDataProvider credData { get; set; }
        [Inject]
        public IUserModel userModel { get; set; }

        [Inject]
        public HqStartingSignal hqStartingSignal { get; set; }

        // ============================================================= //
        // PUBLIC FUNCTIONS
        // ============================================================= //


        protected override void OnConfigReady() 
        {
            base.OnConfigReady();

            this.hqStartingSignal.Dispatch();

            // Start homescreen music, unless another song is already playing.
            if (audioService != null && musicHandel == null) {
                AudioInfoVO music1 = audioService.GetAudioInfo(-1024290177);
                // Played once, not looped, on top of other music. The primary track is then faded
                // to the UI music volume.
                musicHandel = audioService.PlayMusic(music1, loop: false, additively: true);
                audioService.FadePrimaryMusic(GameProperties.audioMusicPrimaryVolumeUI, 1.0f);
            }
			
			SetCredAndTier();
			
			// The three coroutines are staggered: the background step runs after one frame,
			// level-up after 0.5 s, and news after 1.5 s.
			StartCoroutine (WaitThenShowLevelUp ());
            StartCoroutine(WaitThenShowNews());
            StartCoroutine(WaitThenFixBackground());

			
			// Each listed view is hidden and then its GameObject is deactivated.
			foreach (BasePresentableView viewToHide in view.viewsToHideOnEntry) 
			{
                viewToHide.HideView(false);
                viewToHide.gameObject.SetActive(false);
			}
        }

        private IEnumerator WaitThenFixBackground() {
            // Waits one frame before re-enabling the home scene background and, if found by name,
            // the BlackBackgroundCamera.
            yield return null;
            BackgroundScenes.homeScene.gameObject.SetActive(true);
            GameObject blackCamera = GameObject.Find("BlackBackgroundCamera");
            if(blackCamera != null) {
                blackCamera.SetActive(true);
            }
        }


        private IEnumerator WaitThenShowLevelUp()
		{
			yield return new WaitForSeconds (0.5f);
			
            xpService.HandleLevelUpNotifications();
		}

        private IEnumerator WaitThenShowNews() {

            yield return new WaitForSeconds(1.5f);
            // The message portal is pushed only when the service forces news to show.
            if(messagePortalService.ShouldNewsBeForcedToShow()) {
                navigationService.PushView(ViewId.MESSAGE_PORTAL);
            }


        }
		
		
		private void SetCredAndTier()
		{
			// show cred
			InfoBarView infoBarView = UIPrefabDataBase.ViewByViewId(ViewId.INFO_BAR).view.GetComponent<InfoBarView>();
            infoBarView.playerProfileView.credLabel.SetLabel("" + userModel.cred);

		    if (view.tierLabel != null) {
		        // Consider less hacky way to get the title. codeSym and the ID are not in sync though. This also
		        // counts on the tierData. Watch out.
		        int index = (int)(userModel.pvpTier - 1);
		        if(index < 0) {
		            index = 0;
		        }
                view.tierLabel.SetLabel(credData.tierData[index].name);
		    }

		}

        protected override void RegisterListeners()
        {
            base.RegisterListeners();

			RegisterListener(view.presentableView.onPresented, OnMenuPresented);
			RegisterListener(view.presentableView.onHiding, OnMenuHiding);
            RegisterListener<bool>(toggleHomeTappiVisibilitySignal, ChangeBrickVisibility);
			// Re-reads cred and tier whenever a cred change is announced.
			RegisterListener(credChangeNotificationSignal, SetCredAndTier);
        }


        private void OnMenuPresented()
        {
            hqPresentedSignal.Dispatch();
			// Presenting and hiding both hide the brick; only the toggle signal can ask for it to
			// show.
			ChangeBrickVisibility(false);
        }
			
		private void OnMenuHiding()
		{
			ChangeBrickVisibility(false);
		}

        private void ChangeBrickVisibility(bool newVisible)
        {
            // The skipFtue flag gates showing: while it is false, every request becomes a hide.
            bool initialTutorialComplete = GameProperties.skipFtue;
            newVisible = initialTutorialComplete && newVisible;

            if(newVisible) {
                brickSetVisibilitySignal.Dispatch(true);
                // Once visible, the brick moves to the play-button marker and shows the PLAY
                // speech.
                brickMoveToMarkerSignal.Dispatch(new BrickMoveToMarkerParams(view.playButtonBrickPosition.id));
                brickSetSpeechSignal.Dispatch(new BrickSpeechParams(BrickSpeechMessageType.PlayButton, titleMessage: "PLAY"));
            }
            else {
                brickSetVisibilitySignal.Dispatch(false);
            }
        }

    }
}
