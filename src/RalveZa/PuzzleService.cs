using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace RalveZa
{
    /// <summary>
    /// The practice missions (puzzles) of the cred tiers: which the player has viewed, kept as one
    /// inventory item holding the viewed ids as JSON, created on the first save. A mission is done
    /// once its reward event is counted, and started while a match of it is active.
    /// </summary>
    public class PuzzleService : IPuzzleService
    {
        [Inject]
        public IInventoryService inventoryService { get; set; }
        [Inject]
        public INetworkService networkService { get; set; }
        [Inject]
        public ICredDataProvider credData { get; set; }
        [Inject]
        public IMissionDataProvider missionData { get; set; }
        [Inject]
        public IRewardsService rewardsService { get; set; }
        [Inject]
        public IMatchService matchService { get; set; }

        private HashSet<string> viewedMissions = new HashSet<string>();
        private ItemVO viewedMissionsItem;

        public void Init()
        {
            viewedMissions.Clear();
            viewedMissionsItem = null;
            inventoryService.RequestInventory(InventoryCategory.PUZZLE_MISSIONS_VIEWED, OnViewedMissionsRetrieved);
        }

        void OnViewedMissionsRetrieved(List<ItemVO> items, bool success)
        {
            if (!success)
            {
                Logger.Error("Could not retrieve the viewed missions");
                return;
            }
            // No item yet: nothing has been viewed.
            if (items.Count == 0)
            {
                return;
            }
            viewedMissionsItem = items[0];
            if (string.IsNullOrEmpty(viewedMissionsItem.data))
            {
                return;
            }
            try
            {
                viewedMissions.UnionWith(JsonConvert.DeserializeObject<List<string>>(viewedMissionsItem.data));
            }
            catch (Exception e)
            {
                Logger.Error("Error deserializing viewed missions: " + e.Message);
            }
        }

        public bool IsMissionViewed(string missionId)
        {
            return viewedMissions.Contains(missionId);
        }

        /// <summary>
        /// Kept here until SaveViewedMissionState sends it.
        /// </summary>
        public void SetMissionAsViewed(string missionId)
        {
            viewedMissions.Add(missionId);
        }

        public void SaveViewedMissionState()
        {
            string data = JsonConvert.SerializeObject(viewedMissions.ToList());
            if (viewedMissionsItem == null)
            {
                CreateItemRequestVO requestVO = new CreateItemRequestVO(new List<string> { InventoryCategory.PUZZLE_MISSIONS_VIEWED.id }, 1, data);
                requestVO.onSuccess = (response) =>
                {
                    inventoryService.AddItemsToCache(response.items);
                    viewedMissionsItem = response.items[0];
                };
                requestVO.onFailure = (response) =>
                {
                    Logger.Error("Could not save the viewed missions: " + response.error);
                };
                networkService.ExecuteRequest(requestVO);
            }
            else
            {
                viewedMissionsItem.data = data;
                networkService.ExecuteRequest(new UpdateItemRequestVO(viewedMissionsItem.item_id, data));
            }
        }

        /// <summary>
        /// Practice missions with an active match that the player has not won yet.
        /// </summary>
        public int GetNumIncompleteChallenges()
        {
            List<string> started = matchService.GetMatchesByType(MatchType.PVE).Select(match => match.match_template_id).ToList();
            return GetOpenChallenges().Count(id => started.Contains(id));
        }

        /// <summary>
        /// Practice missions the player has neither viewed nor won, as the mission list marks new.
        /// </summary>
        public int GetNumNewChallenges()
        {
            return GetOpenChallenges().Count(id => !IsMissionViewed(id));
        }

        /// <summary>
        /// The practice missions the mission list shows, less those won.
        /// </summary>
        IEnumerable<string> GetOpenChallenges()
        {
            return credData.tierData.SelectMany(tier => tier.practiceMissionIds()).Distinct()
                .Where(id => !missionData.IsMissionLocked(id) && rewardsService.GetNumberOfEvents(id) == 0);
        }
    }
}
