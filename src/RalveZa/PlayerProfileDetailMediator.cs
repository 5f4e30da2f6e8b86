/*
 * Controls the player profile detail panel. A user id arriving on the update signal shows a loader
 * and requests that profile. The response fills the name, level, stats and deck, shows a spinner
 * while the picture downloads, and dispatches profileDetailSignal. Dismissing hides the panel,
 * turns home Tappi visibility back on, saves color settings and dispatches the close signal. For
 * the player's own profile, a button opens a picture picker, and the chosen picture is saved and
 * shown at once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa {
    public class PlayerProfileDetailMediator : ListenerMediator
    {
        [Inject]
        public PlayerProfileDetailView view { get; set; }

        [Inject]
        public IUserModel userModel { get; set; }

        [Inject]
        public IFriendsService friendsService { get; set; }

        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }

        [Inject]
        public IPlayerProfileService playerProfileService { get; set; }
        [Inject]
        public IExperienceDataProvider experienceData { get; set; }

		[Inject]
		public ToggleHomeTappiVisibilitySignal toggleHomeTappiVisibilitySignal { get; set; }
		[Inject]
		public UpdateInfoBarPlayerDetailsSignal updateInfoBarPlayerDetailsSignal { get; set; }

        [Inject]
        public IPlayerColorService playerColorService { get; set; }

		[Inject]
        public UserColorChangedSignal userColorChangedSignal { get; set; }

        [Inject]
        public IExperienceDataProvider experienceDataProvider { get; set; }

        [Inject]
        public IDeckCollectionService deckCollectionService { get; set; }

        [Inject]
        public ProfileDetailSignal profileDetailSignal { get; set; }

        [Inject]
        public ProfileDetailCloseSignal profileDetailCloseSignal { get; set; }

        private bool initialized = false;

        protected override void RegisterListeners()
        {
            base.RegisterListeners();

            RegisterListener(view.detailsInputDetectable.inputClickSignal, OnDismiss);
            RegisterListener(view.changeProfilePicButton.onClickedSignal, OnProfilePictureChangeClicked);
            RegisterListener(updateInfoBarPlayerDetailsSignal, UpdatePlayerInfo);
        }

        protected override void OnConfigReady()
        {
            base.OnConfigReady();

            // The picture picker is hidden again each time configuration becomes ready.
            view.profilePicSelection.SetVisible(false);

            if (!initialized)
            {
                this.initialized = true;
            }
        }

        private void OnDismiss(InputDetectable input)
        {
            // A failed profile request also calls OnDismiss, passing null as input, so this method
            // must not use its argument.
            toggleHomeTappiVisibilitySignal.Dispatch(true);
            this.view.Hide();
            playerColorService.SaveColorSettings();
            profileDetailCloseSignal.Dispatch();
        }

        public void UpdatePlayerInfo(string user_id)
        {
            // These three ids make no request and leave the panel as it is.
            if (user_id == "cpu" || user_id == "pve" || user_id == "pnp") {
                return;
            }
            view.profilePicSelection.SetVisible(false);

            toggleHomeTappiVisibilitySignal.Dispatch(false);
            this.view.ShowLoader();

            playerProfileService.RequestPlayerProfile(user_id, OnProfileReceived);
            // The response callback only continues while this flag is true. Hide clears it, so a
            // response that arrives after the panel is dismissed does nothing.
            this.view.awaitingPlayerInfo = true;
        }
        /// <summary>
        /// called when the profile is received from the playerProfile service
        /// </summary>
        /// <param name="profile">the player's profile data</param>
        /// <param name="success">whether the request was successful</param>
        private void OnProfileReceived(GetPlayerProfileResponseVO profile, bool success)
        {
            // A failed request dismisses the panel, and Hide clears awaitingPlayerInfo, so the
            // check below then returns early.
            if (!success) {
                OnDismiss(null);
            }

            if (!this.view.awaitingPlayerInfo) {
                return;
            }

            // The old picture is cleared and the picture spinner is shown. OnProfilePictureUpdated
            // hides the spinner again once the downloaded texture arrives.
            view.UpdatePicture(null);
            view.profilePicLoadingIndicator.presentableView.PresentView(true, null);

            // The change-picture button is active only when the profile's target id equals the
            // current user's id.
            this.view.changeProfilePicButton.gameObject.SetActive(userModel.id == profile.target_turbo_user_id);
            friendsService.UpdateProfilePicture(OnProfilePictureUpdated, profile.target_photo_url, profile.target_turbo_user_id, true);

            this.view.detailPlayerNameLabel.localizedText = profile.target_name;
            UpdateLevel(profile.target_level);
            AddStats(profile.target_stats);
            this.view.ShowContent();

            this.view.unitDataComponent.currentDeck = playerProfileService.GetDeckFromProfileResponse(profile);
            // currentDeck is assigned first, then the provider flag is cleared and the collection
            // refreshed. This way the data component returns this profile's deck, sorted and
            // capped.
            this.view.unitCollection.initialDataProviderSet = false;
            this.view.unitCollection.UpdateUnits();

            this.view.awaitingPlayerInfo = false;
            profileDetailSignal.Dispatch();
        }

        private void UpdateLevel(long newVisualLevel)
        {
            this.view.UpdateLevel(newVisualLevel);
        }

        /// <summary>
        /// The grid is cleared first, so null stats leave it empty. Stats are added in the
        /// dictionary's enumeration order, which Dictionary does not define, and adding stops at
        /// maxNumStats. With the default 6 and 9 stats, only the first 6 enumerated are shown.
        /// count also gives each row its index for the alternating colors.
        /// </summary>
        private void AddStats(Dictionary<string, string> stats)
        {
            view.ClearStats();
            if (stats == null) {
                return;
            }
            int count = 0;
            foreach (string key in stats.Keys) {
                view.AddStat(key, stats[key], count);
                count++;
                if (count >= view.maxNumStats) {
                    break;
                }
            }
        }

        /// <summary>
        /// The options are passed each time the picker opens. SetPictureOptions returns early for
        /// the same list instance, so entries are rebuilt only if the service returns a new list.
        /// </summary>
        private void OnProfilePictureChangeClicked(BasicButtonView button) {
            view.profilePicSelection.SetVisible(true);
            view.profilePicSelection.SetPictureOptions(playerProfileService.GetProfilePictureIds());
            view.profilePicSelection.SetPictureSelectedCallback(OnProfilePictureSelected);
        }

        private void OnProfilePictureSelected(int index, Texture2D texture) {
            view.profilePicSelection.SetVisible(false);
            // The index is mapped back through a new GetProfilePictureIds call, so this depends on
            // that list being in the same order as the one shown in the picker.
            string picture_id = playerProfileService.GetProfilePictureIds()[index];
            playerProfileService.SetProfilePicture(picture_id);
            view.UpdatePicture(texture);
        }

        private void OnProfilePictureUpdated(Texture2D texture) {
            view.profilePicLoadingIndicator.presentableView.HideView(true, null);
            view.UpdatePicture(texture);
        }
    }
}
