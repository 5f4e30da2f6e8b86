using System;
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
        [Fact]
        public void HomeOpensAfterTheStartAndItsBattlesButtonOpensTheBattlesMenuFromWhichBackReturnsHome()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                INavigationService navigation = StartTests.StartToHome().injectionBinder.GetInstance<INavigationService>();
                StartTests.Run(600, () => navigation.IsViewOnTop(ViewId.HEADQUARTERS));
                Assert.NotNull(navigation.GetTopViewMeta().view.GetComponent<HQMenuMediator>());

                UICamera.Notify(GameObject.Find("home/Battles"), "OnClick", null);
                StartTests.Run(100, () => navigation.IsViewOnTop(ViewId.BATTLESMENU));
                Assert.True(navigation.IsViewOnTop(ViewId.BATTLESMENU));
                Assert.NotNull(navigation.GetTopViewMeta().view.GetComponent<BattlesMenuMediator>());

                UICamera.Notify(GameObject.Find("info_bar/BackButton"), "OnClick", null);
                StartTests.Run(100, () => navigation.IsViewOnTop(ViewId.HEADQUARTERS));
                Assert.True(navigation.IsViewOnTop(ViewId.HEADQUARTERS));
            }
        }

        [Fact]
        public void HomesMessagePortalShowsTheNewsAndTheInboxWhoseMessageOpensAndItsAttachmentIsCollectedOnce()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                UISceneContext menu = StartTests.StartToHome();
                INavigationService navigation = menu.injectionBinder.GetInstance<INavigationService>();
                StartTests.Run(600, () => navigation.IsViewOnTop(ViewId.HEADQUARTERS));
                UICamera.Notify(GameObject.Find("home/MessagePortal"), "OnClick", null);
                StartTests.Run(100, () => navigation.IsViewOnTop(ViewId.MESSAGE_PORTAL) && UnityEngine.Object.FindObjectOfType<MessagePortalEntryView>() != null);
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

                // A second collect of the attachment, as the collect button dispatches it, is refused.
                bool? done = null;
                menu.injectionBinder.GetInstance<PurchaseCompleteSignal>().AddOnce((items, success) => done = success);
                ProductEntryVO attachment = inbox.inboxOpenedEntry.rewardWindow.GetProductEntry();
                menu.injectionBinder.GetInstance<PurchaseSignal>().Dispatch(new PurchaseEntryData(attachment.id, attachment.product_records, attachment.price, 1));
                StartTests.Run(100, () => done != null);
                Assert.False(done);
                Assert.Equal(110, hard());
            }
        }
    }
}
