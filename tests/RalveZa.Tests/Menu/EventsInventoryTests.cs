/*
 * Checks that an events item put in the inventory cache reaches the reactive events provider's
 * subscribers and raises the achievement notification only when an event is new. The test adds
 * three items in turn and checks the subscriber's list, the provider's item ids and the
 * notification count after each.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UniRx;
using Xunit;

namespace RalveZa.Tests
{
    [Collection("PlayerLoop")]
    public class EventsInventoryTests
    {
        /// <summary>
        /// Stores the events as JSON in the item's data and tags the item with the events category
        /// id alone.
        /// </summary>
        private static ItemVO EventsItem(string itemId, params EventVO[] events)
        {
            return new ItemVO { item_id = itemId, tag_ids = new List<string> { InventoryCategory.EVENTS.id }, data = JsonConvert.SerializeObject(events) };
        }

        [Fact]
        public void AnEventsItemAddedToTheInventoryReachesTheEventsSubscribersAndOnlyANewEventNotifies()
        {
            using (var menu = new MenuScene())
            {
                // Resolved before any item is added; the returned instance is not used.
                menu.Get<IRewardsService>();
                var events = menu.Get<IReactiveItemInventoryDataProvider<List<EventVO>>>();
                var inventory = menu.Get<IInventoryService>();
                int notified = 0;
                menu.Get<AchievementAddedOnNotificationSignal>().AddListener(() => notified++);
                List<EventVO> seen = null;
                events.reactiveItems.Subscribe(list => seen = list);

                // Two new events in one item raise the notification once, not twice.
                inventory.AddItemToCache(EventsItem("a", new EventVO { event_id = "win", total = 1 }, new EventVO { event_id = "kill", total = 3 }));
                Assert.Equal(new[] { "win", "kill" }, seen.ConvertAll(e => e.event_id));
                Assert.Equal(1, notified);

                // Adding item "a" again with a changed total updates the list but does not notify,
                // because no event id is new.
                inventory.AddItemToCache(EventsItem("a", new EventVO { event_id = "win", total = 2 }, new EventVO { event_id = "kill", total = 3 }));
                Assert.Equal(2, seen[0].total);
                Assert.Equal(1, notified);

                // A second item adds its event after the first item's events, and item ids list
                // each item once.
                inventory.AddItemToCache(EventsItem("b", new EventVO { event_id = "play", total = 1 }));
                Assert.Equal(new[] { "win", "kill", "play" }, seen.ConvertAll(e => e.event_id));
                Assert.Equal(new List<string> { "a", "b" }, events.itemIds);
                Assert.Equal(2, notified);
            }
        }
    }
}
