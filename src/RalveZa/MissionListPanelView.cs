/*
 * Builds and refreshes the practice mission buttons, one per unlocked mission id across all tiers,
 * and persists which missions were viewed. Init starts PopulateMissions, which reuses buttons kept
 * in missionToButton and only instantiates new ones. On every pass it sets each button's name,
 * image, texts, reward, and locked, done and new flags. SetMissionAsViewed only records the id
 * with the puzzle service; the viewed state is saved and badges are updated when the view is
 * disabled.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RalveZa
{

    public class MissionListPanelView : strange.extensions.mediation.impl.View
    {
        [Inject]
        public IMissionDataProvider missionData { get; set; }
        [Inject]
        public ICredDataProvider credData { get; set; }
        [Inject]
        public IMapTextureLibraryService mapTextureLib { get; set; }
        [Inject]
        public IProductService productService { get; set; }
        [Inject]
        public IRewardsService rewardsService { get; set; }
        [Inject]
        public IInventoryService inventoryService { get; set; }
        [Inject]
        public IPuzzleService puzzleService { get; set; }
        [Inject]
        public IBadgesService badgesService { get; set; }
        [Inject]
        public INetworkService networkService { get; set; }
        
        public GameObject missionContent;
        public LocalizedLabel missionTitleLabel;
        public UIGrid missionContainerGrid;
        public GameObject missionPrefab;
        
        private bool isInitialized = false;

        /// <summary>
        /// Maps each mission id to its button, so repeated Init calls update existing buttons
        /// instead of adding duplicates.
        /// </summary>
        private Dictionary<string, GameObject> missionToButton = new Dictionary<string, GameObject>();

        public void Init()
        {
            StartCoroutine(PopulateMissions());
        }

        System.Collections.IEnumerator PopulateMissions()
        {
            int itemCount = 0;
            List<MissionVO> missions = new List<MissionVO>();
            foreach (TierVO tier in credData.tierData)
            {
                foreach (string id in tier.practiceMissionIds())
                {
                    // Locked missions get no update on this pass; a button made earlier stays as
                    // it was.
                    if (missionData.IsMissionLocked(id))
                    {
                        continue;
                    }
                    MissionVO mission = missionData[id];

                    GameObject itemToAdd = null;
                    missionToButton.TryGetValue(id, out itemToAdd);
                    if ( itemToAdd == null) {
                        itemToAdd = NGUITools.AddChild(missionContainerGrid.gameObject, missionPrefab.gameObject);
                        // New buttons are stacked downward by cellHeight. itemCount counts only
                        // the buttons created in this pass, so the third new one sits 2 ×
                        // cellHeight below the origin.
                        itemToAdd.GetComponent<Transform>().localPosition = Vector3.down * missionContainerGrid.cellHeight * (itemCount);
                        itemCount++;
						missionToButton.Add(id, itemToAdd);
					}

                    // set every time because Image visual items change.
                    itemToAdd.name = mission.id;
                    TierMissionButtonView missionView = itemToAdd.GetComponent<TierMissionButtonView>();
                    missionView.missionId = mission.id;
                    missionView.baseButton.SetButtonEnabled(true);

                    // tier visual items all have the same Mission ID
                    string idToUseToFindMap = string.IsNullOrEmpty(tier.visual_id) ? missionData[id].map_id : tier.visual_id;
                    MapTextureItemVO map = mapTextureLib.GetMapTextureItem(idToUseToFindMap);
                    MissionTextureItemVO missionImage = mapTextureLib.GetMissionTextureItem(map, missionData[id].visual_id);
                    // A missing mission image clears the texture.
                    missionView.image.SetImageTexture(missionImage == null ? null : missionImage.missionTexture);

                    missionView.SetName( missionData[id].name );
                    missionView.SetDescription(missionData[id].description);

                    if (mission.match_reward_table_first_win.Count > 0)
                    {
                        // Only the first reward entry of the first first-win table is shown.
                        string rewardEntryId = mission.match_reward_table_first_win[0][0].reward_entry_id;
                        missionView.SetMissionReward(productService, rewardEntryId);
                    }

                    // check locked mission state, prerequisite missions are all complete, and the mission
                    // has not been completed.
                    bool validPreReq = true;
                    foreach (string preReqMissionId in mission.prerequisite_completed_mission_ids)
                    {
                        if (rewardsService.GetNumberOfEvents(preReqMissionId) == 0)
                        {
                            validPreReq = false;
                            break;
                        }
                    }
                    // A mission with at least one recorded event counts as done.
                    bool show = rewardsService.GetNumberOfEvents(id) > 0;
                    // Shown locked only when the mission is not done and some prerequisite has no
                    // events. A done mission, or one whose prerequisites all have events, is never
                    // locked.
                    missionView.SetLocked(!show && !validPreReq);
                    missionView.SetDone(show);
                    // The new marker shows for unviewed missions that are not done.
                    missionView.SetNew(!puzzleService.IsMissionViewed(id) && !show);
                }
            }
            // Repositioning is requested one frame after all buttons are set up.
            yield return null;

            missionContainerGrid.repositionNow = true;
        }

        public void SetMissionAsViewed(string missionId)
        {
            puzzleService.SetMissionAsViewed(missionId);
        }

        void OnDisable() 
        {
            // Leaving the panel saves the viewed set and refreshes badges, so the marks made by
            // SetMissionAsViewed are persisted here.
            puzzleService.SaveViewedMissionState();
            badgesService.UpdateKnownBadges();
        }
    }

}
