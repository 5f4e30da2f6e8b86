/*
 * Defines the quest service contract. It queries daily, login, leaderboard, gacha and skirmish
 * quests, redeems, purchases and activates quests by item id, and counts or times quests that are
 * ready. The redeem-style actions report back through an optional QuestRedeemedHandler.
 * UpdateQuests returns a promise, so callers can wait for quest data to refresh.
 */
using System.Collections.Generic;
using strange.extensions.promise.impl;

namespace RalveZa
{
	public interface IQuestService
	{
		void Init();
		List<QuestVO> DailyQuests();
		QuestVO CurrentLoginQuest();
		List<QuestVO> LoginQuests();
		QuestVO AnyLoginQuest();
		List<QuestVO> LeaderboardRewardQuests();
		List<QuestVO> GachaQuests();
        Dictionary<string, QuestVO> SkirmishRewardQuests();
		/// <summary>
		/// The handler defaults to null, so these quest actions can be called without any callback.
		/// </summary>
		void RedeemQuest(string itemId, QuestRedeemedHandler questRedeemedHandler = null);
		void PurchaseQuest(string itemId, QuestRedeemedHandler questRedeemedHandler = null);
		void ActivateQuest(string itemId, QuestRedeemedHandler questRedeemedHandler = null);
		void ActivateAndPurchaseQuest( string itemId, QuestRedeemedHandler questRedeemedHandler = null );
        void QuestProgress(string questId);
		void SetDailyQuestsViewedTag ();
		bool HasNewOrCompletedDailyQuest ();
		Dictionary<string, AchievementVO> QuestCatalog ();
		/// <summary>
		/// Requests remote data by default. The item argument is optional and defaults to null.
		/// </summary>
		Promise<bool> UpdateQuests( bool requestRemote = true, ItemVO item = null );
        void UpdateQuestItemReward(string questId, ProductRecordVO rewardRecord);
        string GetQuestUpdateItemRewardUrl(string questId);
        List<ProductVO> GetRewardProducts(string itemId);
        QuestVO GetQuestForItem( string itemId );
        QuestVO GetQuestForItemSafe( string itemId );
        int NumSupplyDropsReady();
        int NumGachasReadyToOpen();
		int NumDailyQuestsReady ();
		int NumDailyQuestsNew ();
		int NumDailyQuestsIncompleteNew ();
		bool AreGachaSlotsFull();
        QuestVO GetCurrentGachaTimerUnlockQuest();
        List<QuestVO> ActivatedAndTimeLockedGacha();
        long GetMinTimeToUnlockGacha();
        long GetTimeToUnlockSupplyDrop();
		bool hasGachaFullWarningBeenShown { get; set; }

        QuestVO GetChecklistQuest();
        bool IsChecklistQuestReady();

        long GetTimeUntilNextDailyQuest();
	}
}
