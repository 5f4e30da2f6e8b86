using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// This service is a temporary solution to handle the news and inbox that shows up in the middle of the screen
    /// </summary>
    public interface IMessagePortalService
    {

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        void Init();

        /// <summary>
        /// Are there news items to show? Once per session during login sequence.
        /// </summary>
        /// <returns><c>true</c>, if items to show were areed, <c>false</c> otherwise.</returns>
        bool AreThereNewsItemsToShow();

        /// <summary>
        /// Returns if a new log in session has new events/announcements
        /// </summary>
        /// <returns><c>true</c>, if show was shoulded, <c>false</c> otherwise.</returns>
        bool ShouldNewsBeForcedToShow();

        /// <summary>
        /// Gets a news item if applicable. If none, returns null
        /// </summary>
        /// <returns>The current news item.</returns>
        NewsItemVO GetCurrentNewsItem();

        /// <summary>
        /// In the event that there are multiple news items, this function will take a NewsItemVO
        /// and mark it as having been viewed, in an effort to prevent it from being served
        /// again until the date has been reset.
        /// </summary>
        /// <param name="item">Item.</param>
        void SetAsViewed(NewsItemVO item);

        /// <summary>
        /// Gets all news items. List includes all items regardless of date.
        /// (Used mostly for testing and inspection.)
        /// </summary>
        /// <returns>The all news items.</returns>
        List<NewsItemVO> GetAllNewsItems();

        /// <summary>
        /// Gets news items that are still !dateOver and !initialDisplayed.
        /// </summary>
        /// <returns>The filtered news items.</returns>
        List<NewsItemVO> GetFilteredNewsItems();

        /// <summary>
        /// Gets the number of news items that apply to display but have not yet been viewed
        /// </summary>
        /// <returns>The number unviewed news items.</returns>
        int GetNumUnviewedNewsItems();

        /// <summary>
        /// Gets the items that are inbox items that are currently in progress.
        /// Items with dates that are in the future will not be served or counted
        /// </summary>
        /// <returns>The filtered inbox items.</returns>
        List<NewsItemVO> GetFilteredInboxItems();

        /// <summary>
        /// Gets the number of inbox items that have not yet been viewed and apply to the inventory
        /// </summary>
        /// <returns>The number unviewed inbox items.</returns>
        int GetNumUnviewedInboxItems();

        /// <summary>
        /// Sets the inbox item as viewed. 
        /// Inbox items are to remain viewed and therefore remain at the top of the inbox list.
        /// </summary>
        /// <param name="item">Item.</param>
        void SetInboxItemAsViewed(NewsItemVO item);

        /// <summary>
        /// Sets the inbox item as collected. Inbox items are to be taken off the list once collected.
        /// </summary>
        /// <param name="item">Item.</param>
        void SetInboxItemAsCollected(NewsItemVO item);
    }
}
