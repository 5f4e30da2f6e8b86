/*
 * Turns the quest service's QuestVO list into DailyQuestCellInfo rows for the daily quest list,
 * and reuses existing cells when views are requested. TransformInputToOutputData fills each row
 * from the quest catalog, the quest's state and progress, and the product catalog for its reward.
 * It then pads the list with a timer row and invisible rows up to GameProperties.dailyQuestLimit.
 * ConfigureList walks the output rows through ViewForIndex, which re-Inits a cached cell at that
 * index or falls back to the base class to make one.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RalveZa
{
    public class DailyQuestListViewDataSource : DefaultListViewDataSource<QuestVO, DailyQuestCellInfo, DailyQuestCellView>
    {
        [Inject]
        public IQuestService questService { get; set; }
        [Inject]
        public IProductCatalogDataProvider productCatalogData { get; set; }
        [Inject]
        public IServerTimeService serverTimeService { get; set; }

        public override List<DailyQuestCellInfo> TransformInputToOutputData(List<QuestVO> input)
		{
			List<DailyQuestCellInfo> dailyQuestInfoList = new List<DailyQuestCellInfo>();

			int questCellsPopulated = 0;
            // Read once and copied into each catalog-backed row as its timer.
            int time = (int)questService.GetTimeUntilNextDailyQuest();
			foreach (QuestVO quest in input) 
			{
				// Quests beyond the limit are skipped rather than added.
				if (questCellsPopulated >= GameProperties.dailyQuestLimit)
				{
					continue;
				}

                DailyQuestCellInfo info = new DailyQuestCellInfo();
				info.questVO = quest;
                questCellsPopulated++;

				// Handle active quests
				info.questState = quest.viewed ? DailyQuestState.QuestStateStarted : DailyQuestState.QuestStateNew;

				// Handle quest catalog info
				if (questService.QuestCatalog().ContainsKey(quest.id))
				{
					AchievementVO catalogEntry = questService.QuestCatalog()[quest.id];
					info.name = catalogEntry.name;
					info.description = catalogEntry.description;
					info.linkKey = catalogEntry.link_key;
					info.linkUrl = catalogEntry.link_url;
					info.timer = time;
				}
				else 
				{
					Logger.Warn("Quest ID is not found in the quest catalog :" + quest.id);
				}
				
				// Handle progress
				if (quest.type == QuestConstants.QUEST_LOGIN)
				{
					// Login quests take their state only from the server state, overriding the New
					// or Started value set above. Any state other than locked or ready becomes
					// Empty, which the cell shows as the waiting timer.
					if (quest.state == QuestConstants.QUEST_STATE_LOCKED)
					{
						info.questState = DailyQuestState.QuestStateOnTimer;
					}
					else if (quest.state == QuestConstants.QUEST_STATE_READY)
					{
						info.questState = DailyQuestState.QuestStateCompleted;
					}
					else 
					{
						info.questState = DailyQuestState.QuestStateEmpty;
						info.timer = (int)questService.GetTimeUntilNextDailyQuest();
					}
					
				}
				else if (quest.isQuestProgressFulfilled)
				{
					info.questState = DailyQuestState.QuestStateCompleted;
				}

				if (quest.progress_goals != null)
				{
					foreach (KeyValuePair<string, int> goal in quest.progress_goals)
					{
						// Each entry overwrites goal and progress, so with several goals the cell
						// shows the last one enumerated.
						info.goal = goal.Value;
						info.progress = quest.progress_tracked[goal.Key];
					}
				}
				
				// Handle rewards
				if (quest.reward_records != null)
				{
					foreach(List<ProductRecordVO> rewards in quest.reward_records) 
					{
						// Only the first record of each reward list is read. Later lists overwrite
						// the quantity, and the quantity is kept even when the product is missing
						// from the catalog.
						ProductRecordVO record = rewards[0];
						if(record == null)
							continue;

						info.rewardCurrencyQuantity = record.quantity;

						if(!productCatalogData.ContainsKey(record.id))
							continue;

						ProductVO product = productCatalogData[record.id];
						// The gacha tag takes priority over the currency tags. The product's
						// image_url becomes the gachaType that selects the image reward in the
						// cell.
						if(product.tag_ids.Contains(InventoryCategory.GACHA.id)) {
                            info.gachaType = product.image_url;
                        } else if(product.tag_ids.Contains("currency_hard")) {
							info.rewardCurrencyType = CurrencyType.CURRENCY_HARD;
						} else if(product.tag_ids.Contains("currency_soft")) {
							info.rewardCurrencyType = CurrencyType.CURRENCY_SOFT;
						} else {
							Logger.Error("Unknown currency reward for a daily quest: " + quest.id);
						}
					}
				}

				// Add quest
				dailyQuestInfoList.Add(info);
            }

            // Add fill in quests so number of quest cells shown is consistent.
            bool addedTimer = false;
            // Padding starts from input.Count, so nothing is added when the input meets or exceeds
            // the limit. Otherwise one timer row is added, then one invisible row per missing
            // slot. For example, a limit of 3 with 1 quest yields the quest, a timer row and 2
            // invisible rows.
            for (int i = input.Count; i < GameProperties.dailyQuestLimit; i++)
            {
                if (!addedTimer)
                {
                    DailyQuestCellInfo questTimer = new DailyQuestCellInfo();
					questTimer.timer = (int)questService.GetTimeUntilNextDailyQuest();
					dailyQuestInfoList.Add(questTimer);
                    addedTimer = true;
                }

                DailyQuestCellInfo info = new DailyQuestCellInfo();
                info.questState = DailyQuestState.QuestStateInvisible;
                dailyQuestInfoList.Add(info);
            }

			
			return dailyQuestInfoList;
		}
		
		// This assumes that the grid has no children.
		public override void ConfigureList(GameObject parent)
		{
			for (int i = 0; i < GetOutputData().Count; i++)
			{
				ViewForIndex(i, parent);
			}
		}
		
		public override DailyQuestCellView ViewForIndex(int index, GameObject parent)
		{
			// Recycle the cells for this implementation.
			if (_viewList != null && _viewList.Count > index && _viewList[index] != null)
			{
				_viewList[index].Init(_outputData[index]);
				return _viewList[index];
			}
			// Fallback to default generation.

			return base.ViewForIndex(index, parent);
		}
    }
}
