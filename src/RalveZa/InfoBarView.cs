/*
 * Controls the info bar's profile, nav bar and currency sections, plus a leaderboard button.
 * UpdateVisibility and UpdateButtonEnabledStates only store the newest flags and raise a dirty
 * flag. The next Update then applies both stored flag sets together, so several calls in one frame
 * become one application of the last values. Each time the object is enabled, the leaderboard
 * button's state is checked again and its grid is told to lay out.
 */
using UnityEngine;

namespace RalveZa
{
    [RequireComponent(typeof(UIWidget))]
    public class InfoBarView : strange.extensions.mediation.impl.View
	{
		public InfoBarPlayerProfileView playerProfileView;
		public BasePresentableView navBarPresentable;
		public InfoBarCurrencyView currencyView;
		public BasePresentableView scrimPresentable;

		[AudioKeyHashProperty]
		public int settingsCloseDialogAudioKey;

        public GameObject leaderboardButton;
        public UIGrid navbarGrid;
        /// <summary>
        /// Both setters and Update share this flag. Once it is raised, Update applies both stored
        /// flag sets again, even if only one of them changed.
        /// </summary>
        private bool statesNeedUpdating = false;
        private InfoBarVisibilityFlags latestVisibilityFlags = 0;
        private InfoBarButtonFlags latestButtonEnabledStateFlags = 0;

        private BasePresentableView _presentableView;
		private UIWidget _widget;
		private UISoundPlayer soundPlayer;

		protected override void Awake() {
			base.Awake();

			// grab the sound component, or add it to this object if we missed it
			if (soundPlayer == null) {
				soundPlayer = GetComponent<UISoundPlayer>();
				if (soundPlayer == null) {
					soundPlayer = this.gameObject.AddComponent<UISoundPlayer>();
				}
			}
		}

        void OnEnable()
        {
            UpdateLeaderboardButtonStatus();
        }

        /// <summary>
        /// The button is shown unless the skipLeaderboards property is set, and it is always hidden
        /// when forceOff is true. Either way the nav grid is flagged to lay out again. Nothing
        /// happens when no leaderboardButton is assigned.
        /// </summary>
        public void UpdateLeaderboardButtonStatus(bool forceOff = false)
        {
            if (leaderboardButton != null)
            {
                leaderboardButton.SetActive(!GameProperties.skipLeaderboards);
                if (forceOff)
                {
                    leaderboardButton.SetActive(false);
                }
                navbarGrid.repositionNow = true;
            }
        }

        public void UpdateVisibility(InfoBarVisibilityFlags flags)
        {
            statesNeedUpdating = true;
            latestVisibilityFlags = flags;
        }

        public void UpdateButtonEnabledStates(InfoBarButtonFlags flags)
        {
            statesNeedUpdating = true;
            latestButtonEnabledStateFlags = flags;
        }

        private void Update()
        {
            // The flag is cleared before the flags are applied. So if a setter is called while
            // they are being applied, the flag stays raised and its values are applied on the next
            // frame.
            if (statesNeedUpdating)
            {
                statesNeedUpdating = false;

                UpdateVisibilityInternal(latestVisibilityFlags);
                UpdateButtonEnabledStatesInternal(latestButtonEnabledStateFlags);
            }
        }

        private void UpdateVisibilityInternal(InfoBarVisibilityFlags flags)
        {
            // A section is shown only when all of its bits are set in flags. With flags 0, all
            // three sections are hidden.
            bool visible = (flags & InfoBarVisibilityFlags.ProfileInfo) == InfoBarVisibilityFlags.ProfileInfo;
            playerProfileView.presentableView.SetVisible(visible, true);

            visible = (flags & InfoBarVisibilityFlags.NavBar) == InfoBarVisibilityFlags.NavBar;
            navBarPresentable.SetVisible(visible, true);

            visible = (flags & InfoBarVisibilityFlags.CurrencyInfo) == InfoBarVisibilityFlags.CurrencyInfo;
            currencyView.presentableView.SetVisible(visible, true);
        }

        private void UpdateButtonEnabledStatesInternal(InfoBarButtonFlags flags)
        {
            bool enabled = (flags & InfoBarButtonFlags.ProfileButton) == InfoBarButtonFlags.ProfileButton;
            playerProfileView.profileButton.SetButtonEnabled(enabled);
        }
    }
}
