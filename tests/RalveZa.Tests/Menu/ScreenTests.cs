using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// The screens of the served UI prefab database, from the program's start, as a player's clicks reach them.
    /// </summary>
    [Collection("BattleCore")]
    public class ScreenTests
    {
        // As a finger's: only a shown object whose collider is on can be tapped.
        static void Click(GameObject button, Func<bool> until = null)
        {
            Assert.True(button.activeInHierarchy && button.GetComponent<Collider>() != null && button.GetComponent<Collider>().enabled, button.name + " can't be tapped");
            UICamera.Notify(button, "OnClick", null);
            StartTests.Run(100, until ?? (() => false));
        }

        // What the program logs as exceptions while the action runs (the engine stand-in writes them to the error console).
        internal static string Exceptions(Action action)
        {
            TextWriter console = Console.Error;
            StringWriter log = new StringWriter();
            Console.SetError(log);
            try { action(); }
            finally { Console.SetError(console); }
            return log.ToString();
        }

        // A PvP match made on the server against another player, as the matchmaker would make it.
        static MatchVO PvPMatch(UISceneContext menu, ServerNetwork opponent)
        {
            MatchVO created = null;
            menu.injectionBinder.GetInstance<IMatchService>().CreatePVPMatch(menu.injectionBinder.GetInstance<IMissionDataProvider>()["pvp_1"], opponent.login.turbo_user_id, match => created = match, error => Assert.Fail(error));
            StartTests.Run(300, () => created != null);
            return created;
        }

        static INavigationService Home(UISceneContext menu)
        {
            INavigationService navigation = menu.injectionBinder.GetInstance<INavigationService>();
            StartTests.Run(600, () => navigation.IsViewOnTop(ViewId.HEADQUARTERS));
            return navigation;
        }

        [Fact]
        public void HomeOpensAfterTheStartAndItsBattlesButtonOpensTheBattlesMenuFromWhichBackReturnsHome()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                UISceneContext menu = StartTests.StartToHome();
                INavigationService navigation = Home(menu);
                Assert.NotNull(navigation.GetTopViewMeta().view.GetComponent<HQMenuMediator>());

                // The running match's cell, its status and buttons served, throws nothing while the menu is open; the click
                // plays the button's sound (its served blank clip) through the audio service's players.
                PvPMatch(menu, ServerNetwork.LogIn(server.baseUrl, "device-opponent"));
                Func<bool> sounding = () => Array.Exists(AudioService.Instance.GetComponentsInChildren<AudioSource>(), s => s.clip != null && !s.loop);
                Assert.False(sounding());
                bool heard = false;
                Assert.DoesNotContain("Exception", Exceptions(() => Click(GameObject.Find("home/Battles"), () => (heard |= sounding()) && UnityEngine.Object.FindObjectOfType<BattleCellView>() != null)));
                Assert.True(heard);
                Assert.True(navigation.IsViewOnTop(ViewId.BATTLESMENU));
                Assert.NotNull(navigation.GetTopViewMeta().view.GetComponent<BattlesMenuMediator>());
                Assert.Equal("In progress", UnityEngine.Object.FindObjectOfType<BattleCellView>().statusLocalizedLabel.localizedText);

                Click(GameObject.Find("info_bar/BackButton"), () => navigation.IsViewOnTop(ViewId.HEADQUARTERS));
                Assert.True(navigation.IsViewOnTop(ViewId.HEADQUARTERS));

                // The daily quests' cells, their reward images served, throw nothing as they show.
                Assert.DoesNotContain("Exception", Exceptions(() => Click(GameObject.Find("home/DailyQuests"))));
                Assert.NotNull(UnityEngine.Object.FindObjectOfType<DailyQuestCellView>());
                Click(GameObject.Find("info_bar/BackButton"), () => navigation.IsViewOnTop(ViewId.HEADQUARTERS));

                // The info bar's profile button opens the player's profile from the server; back closes it.
                PlayerProfileDetailView profile = GameObject.Find("info_bar/ProfileDetail").GetComponent<PlayerProfileDetailView>();
                Click(GameObject.Find("info_bar/Profile/Button"));
                Assert.Equal("Player 1", profile.detailPlayerNameLabel.localizedText);
                Click(GameObject.Find("info_bar/BackButton"));
                Assert.False(profile.info.activeInHierarchy);
                Assert.True(navigation.IsViewOnTop(ViewId.HEADQUARTERS));

                // The collection shows the default deck's 10 units (its senso, the leader, two superpowers and seven units).
                Click(GameObject.Find("info_bar/NavBar/Collection"), () => navigation.IsViewOnTop(ViewId.DECK_COLLECTION_MANAGEMENT));
                UnitCollectionView deck = navigation.GetTopViewMeta().view.GetComponent<UnitCollectionManagementView>().deckUnitCollection;
                StartTests.Run(100, () => deck.GetComponentsInChildren<UnitCollectionButtonSelectionView>().Length == 10);
                Assert.Equal(10, deck.GetComponentsInChildren<UnitCollectionButtonSelectionView>().Length);
                Click(GameObject.Find("info_bar/BackButton"), () => navigation.IsViewOnTop(ViewId.HEADQUARTERS));

                // The world map's lock (no level unlocks it) tells its level in the contextual dialog.
                Click(GameObject.Find("home/Campaign"), () => navigation.IsViewOnTop(ViewId.CAMPAIGN_WORLD_MAP));
                Click(GameObject.Find("campaign_world_map/Lock"), () => navigation.IsViewOnTop(ViewId.CONTEXTUAL_DIALOG));
                Assert.Equal("Unlocks at level 0", navigation.GetTopViewMeta().view.GetComponent<ContextualDialogView>().descriptionLabel.localizedText);
            }
        }

        [Fact]
        public void TheSettingsTogglesTurnSoundAndMusicOffAndTheChosenLanguageIsKeptAcrossAStart()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                string device = StartTests.NewDevice();
                INavigationService navigation = Home(StartTests.StartToHome(device));
                Click(GameObject.Find("info_bar/BackButton"), () => navigation.IsViewOnTop(ViewId.GAME_SETTINGS));
                GameSettingsView settings = navigation.GetTopViewMeta().view.GetComponent<GameSettingsView>();
                Click(settings.SoundFxInputDetectable.gameObject);
                Click(settings.MusicInputDetectable.gameObject);
                Assert.Equal(0, PlayerPrefs.GetInt(PlayerPrefsInt.AUDIO_SOUNDFX_ON.key));
                Assert.Equal(0, PlayerPrefs.GetInt(PlayerPrefsInt.AUDIO_MUSIC_ON.key));
                Click(settings.languageSettingsInputDetectable.gameObject);
                Click(settings.languageSettingsView.frenchInputDetectable.gameObject, () => PlayerPrefs.GetString("Language") == "fr");
                Assert.Equal("fr", PlayerPrefs.GetString("Language"));

                StartTests.EndProgram();
                navigation = Home(StartTests.StartToMenu(device));
                Click(GameObject.Find("info_bar/BackButton"), () => navigation.IsViewOnTop(ViewId.GAME_SETTINGS));
                settings = navigation.GetTopViewMeta().view.GetComponent<GameSettingsView>();
                Assert.False(settings.soundCheckbox.value);
                Click(settings.languageSettingsInputDetectable.gameObject);
                Assert.True(settings.languageSettingsView.frenchToggle.value);
                // Only English is served: the French choice shows the default language.
                Assert.Equal("en", Localization.language);
            }
        }

        [Fact]
        public void AWonMatchShowsTheLevelUpUntilItsOkAndItsAchievementIsClaimedFromItsCell()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                UISceneContext menu = StartTests.StartToHome();
                INavigationService navigation = Home(menu);
                var opponent = ServerNetwork.LogIn(server.baseUrl, "device-opponent");
                MatchVO created = PvPMatch(menu, opponent);
                opponent.ExecuteRequest(new CompleteMatchRequestVO(created.match_id, MatchServerState.COMPLETED_SURRENDER, menu.injectionBinder.GetInstance<IUserModel>().id, true));
                menu.injectionBinder.GetInstance<INotificationService>().ForceNotificationPull();
                LevelUpView levelUp = GameObject.Find("level_up").GetComponent<LevelUpView>();
                StartTests.Run(300, () => levelUp.presentable.isVisible);
                Assert.Equal("2", levelUp.levelLabel.localizedText);
                Click(levelUp.okButton.gameObject);
                Assert.False(levelUp.presentable.isVisible);

                // The achievements' mediator lists them on its screen's enable, the first one coming before its injection.
                Click(GameObject.Find("home/Achievements"), () => navigation.IsViewOnTop(ViewId.ACHIEVEMENTS));
                Click(GameObject.Find("info_bar/BackButton"), () => navigation.IsViewOnTop(ViewId.HEADQUARTERS));
                Click(GameObject.Find("home/Achievements"), () => navigation.IsViewOnTop(ViewId.ACHIEVEMENTS));
                NewAchievementsCellView cell = navigation.GetTopViewMeta().view.GetComponentInChildren<NewAchievementsCellView>();
                var rewards = menu.injectionBinder.GetInstance<IRewardsService>();
                Click(cell.collectButton.gameObject, () => rewards.IsClaimedAchievement(cell.associatedAchievementVo));
                Assert.True(rewards.IsClaimedAchievement(cell.associatedAchievementVo));
            }
        }

        [Fact]
        public void HomesMessagePortalShowsTheNewsAndTheInboxWhoseMessageOpensAndItsAttachmentIsCollectedOnce()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                UISceneContext menu = StartTests.StartToHome();
                INavigationService navigation = Home(menu);
                // The news entries, their buy buttons served, throw nothing as they show.
                Assert.DoesNotContain("Exception", Exceptions(() => Click(GameObject.Find("home/MessagePortal"), () => navigation.IsViewOnTop(ViewId.MESSAGE_PORTAL) && UnityEngine.Object.FindObjectOfType<MessagePortalEntryView>() != null)));
                Assert.True(navigation.IsViewOnTop(ViewId.MESSAGE_PORTAL));
                Assert.Equal("Daily quests", UnityEngine.Object.FindObjectOfType<MessagePortalEntryView>().headlineLabel.localizedText);

                // The message opens with its attachment, which its collect button collects.
                MessageInboxView inbox = UnityEngine.Object.FindObjectOfType<MessageInboxView>();
                UICamera.Notify(inbox.inboxItemGrid.GetComponentInChildren<MessageInboxEntryView>().gameObject, "OnClick", null);
                StartTests.Run(100, () => inbox.inboxOpenedEntry.rewardWindow.GetProductEntry() != null);
                Assert.Equal("Welcome, commander", inbox.inboxOpenedEntry.titleLabel.localizedText);
                UICamera.Notify(inbox.inboxOpenedEntry.collectButton.gameObject, "OnClick", null);
                StartTests.Run(100, () => !inbox.inboxOpenedEntry.gameObject.activeSelf);
                GameServer.Player player = server.store.players[menu.injectionBinder.GetInstance<IUserModel>().id];
                Func<long> hard = () => (long)player.Tagged(new[] { CurrencyType.CURRENCY_HARD_ID })[0]["quantity"];
                Assert.Equal(110, hard());
                // The rewards screen shows it until its OK, which stands once the rewards are in.
                MultipleRewardsView rewards = navigation.GetTopViewMeta().view.GetComponent<MultipleRewardsView>();
                StartTests.Run(100, () => rewards.okButton.gameObject.activeInHierarchy);
                Click(rewards.okButton.gameObject, () => !navigation.IsViewOnTop(ViewId.REWARDS));
                Assert.False(rewards.gameObject.activeInHierarchy);

                // A second collect of the attachment, as the collect button dispatches it, is refused.
                bool? done = null;
                menu.injectionBinder.GetInstance<PurchaseCompleteSignal>().AddOnce((items, success) => done = success);
                ProductEntryVO attachment = inbox.inboxOpenedEntry.rewardWindow.GetProductEntry();
                menu.injectionBinder.GetInstance<PurchaseSignal>().Dispatch(new PurchaseEntryData(attachment.id, attachment.product_records, attachment.price, 1));
                StartTests.Run(100, () => done != null);
                Assert.False(done);
                Assert.Equal(110, hard());

                // The progression's news opens it: a button for each tier, whose click lists the tier's units; a unit's card opens its info.
                Click(GameObject.Find("home/MessagePortal"), () => navigation.IsViewOnTop(ViewId.MESSAGE_PORTAL));
                MessagePortalEntryView news = Array.Find(UnityEngine.Object.FindObjectsOfType<MessagePortalEntryView>(), entry => entry.headlineLabel.localizedText == "Progression");
                Click(news.buttonInputDetectable.gameObject, () => navigation.IsViewOnTop(ViewId.PROGRESSION));
                TierProgressionView progression = navigation.GetTopViewMeta().view.GetComponent<TierProgressionView>();
                Click(progression.progressionRewardViews[1].baseButton.gameObject);
                Assert.Equal("Veteran", progression.tierRewardsView.tierTitleLabel.localizedText);
                Assert.Equal(3, progression.tierRewardsView.unitContainerGrid.transform.childCount);
                Click(progression.tierRewardsView.unitContainerGrid.transform.GetChild(0).gameObject);
                Assert.True(progression.infoUpgradeWindow.IsMoreInfoOpen());
                Click(progression.infoUpgradeWindow.GetComponentInChildren<UnitMoreInfoView>().cancelInputDetectable.gameObject);
                Assert.False(progression.infoUpgradeWindow.IsMoreInfoOpen());

                // Each tier's rewards go with their dismiss, the second tier's too (the rewards view is reused).
                Click(progression.tierRewardsView.dismissButton.gameObject);
                Assert.False(progression.tierRewardsView.gameObject.activeInHierarchy);
                Click(progression.progressionRewardViews[0].baseButton.gameObject);
                Assert.Equal("Recruit", progression.tierRewardsView.tierTitleLabel.localizedText);
                Click(progression.tierRewardsView.dismissButton.gameObject);
                Assert.False(progression.tierRewardsView.gameObject.activeInHierarchy);
            }
        }
    }
}
