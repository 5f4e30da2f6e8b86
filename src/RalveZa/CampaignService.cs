/*
 * Derives the display state of campaign sections and missions from injected data: section and
 * mission definitions, the player's level, the list of recorded events, skirmish matches and
 * feature locks. Section state and mission state both check locks first. Locks come from two
 * shared helpers: one requires every prerequisite mission to be completed, and the other compares
 * the first "level" tag against the player's level. A mission counts as completed once any event
 * in the event list carries its id. Acknowledgement reads a feature lock keyed by a prefix plus
 * the mission id, and AcknowledgeUnlock writes through the same prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{

    public class CampaignService : ICampaignService
    {
        [Inject]
        public ICampaignDataProvider campaignData { get; set; }

        [Inject]
        public IRewardsService rewardsService { get; set; }

        [Inject]
        public IUserModel userModel { get; set; }

        [Inject]
        public IMatchService matchService { get; set; }

        [Inject]
        public IFeatureLockingService featureLockingService { get; set; }

        [Inject]
        public IMissionDataProvider missionData { get; set; }

        [Inject]
        public IReactiveItemInventoryDataProvider<List<EventVO>> eventData { get; set; }

        CampaignMissionNodeView _currentCampaignSection;

        public void Init()
        {
            UpdateMissions();
        }

        void UpdateMissions()
        {
            
        }

        public CampaignMissionNodeView currentCampaignSection { get { return _currentCampaignSection; } set { _currentCampaignSection = value; } }

        static string CAMPAIGN_PREFIX = "campaign";
        /// <summary>
        /// Prepended to a mission id to form its feature-lock id; IsCampaignMissionAcknowledged and
        /// AcknowledgeUnlock both use it, so reads and writes reach the same lock.
        /// </summary>
        static string CAMPAIGN_MISSION_PREFIX = "campaign_mission_";
        static string TRAINING_PREFIX = "training";
        /// <summary>
        /// Tag id whose quantity is the minimum player level for a section or mission.
        /// </summary>
        static string LEVEL_TAG_ID = "level";

        public Dictionary<string,CampaignVO> mainCampaign
        {
            get
            {
                return campaignData.GetCampaignByType(CAMPAIGN_PREFIX);
            }
        }

        public Dictionary<string,CampaignVO> trainingCampaign
        {
            get
            {
                return campaignData.GetCampaignByType(TRAINING_PREFIX);
            }
        }

        public int numberOfDisengagedMissions
        {
            get
            {
                int dismissions = 0;
                // Walks every mission of every main campaign section, so a mission id listed in
                // two sections is counted twice.
                foreach (var campaignVO in mainCampaign.Values)
                {
                    foreach (var missionId in campaignVO.campaign_mission_ids)
                    {
                        if (GetCampaignMissionState(missionId) == CampaignNodeViewState.Disengaged)
                        {
                            dismissions++;
                        }
                    }
                }
                return dismissions;
            }
        }

        public CampaignNodeViewState GetCampaignSectionState(string id)
        {
            // Locking is checked before completion, so a section whose missions are all done still
            // reports Locked while its prerequisites are unmet.
            if (IsCampaignSectionLocked(id))
            {
                return CampaignNodeViewState.Locked;
            }
            else if (IsCampaignSectionCompleted(id))
            {
                return CampaignNodeViewState.Completed;
            }
            else
            {
                return CampaignNodeViewState.Ready;
            }
        }

        public bool IsCampaignSectionLocked(string id)
        {
            CampaignVO campaignVO = campaignData[id];
            if (IsLockedBasedOnPrereqs(campaignVO.prerequisite_complete_mission_ids))
            {
                return true;
            }

            if (IsLockedBasedOnLevel(campaignVO.prerequisite_tag_records))
            {
                return true;
            }

            return false;
        }

        public bool IsCampaignSectionCompleted(string id)
        {
            CampaignVO campaignVO = campaignData[id];
            // True when no listed mission is incomplete, which also makes a section with an empty
            // mission list Completed.
            return !campaignVO.campaign_mission_ids.Any(prereq => IsMissionCompleted(prereq) == false);
        }

        public bool IsCampaignMissionLocked(string missionId)
        {
            MissionVO mission = missionData[missionId];

            if (IsLockedBasedOnPrereqs(mission.prerequisite_completed_mission_ids))
            {
                return true;
            }

            if (IsLockedBasedOnLevel(mission.prerequisite_tag_records))
            {
                return true;
            }

            return false;
        }

        public bool IsMissionCompleted(string missionId)
        {
            // With a null or empty event list, no mission counts as completed.
            if (eventData.reactiveItems.Value != null && eventData.reactiveItems.Value.Count > 0)
            {
                return eventData.reactiveItems.Value.Any((eventVO) => 
                {
                    return eventVO.event_id == missionId;
                });
            }

            return false;
        }

        public string NextFtueMissionId()
        {
            // FTUE-tagged missions are taken in ascending sorting order, and the first one not yet
            // completed is next; an empty string means none remain.
            MissionVO vo =  missionData.Where(m => m.tag_ids.Contains(MissionVO.MATCH_FTUE))
                                .OrderBy(m => m.sorting)
                                .Where(m => !IsMissionCompleted(m.id))
                                .FirstOrDefault();

            return vo == null ? string.Empty : vo.id;
        }

        public bool IsCampaignMissionInProgress(string missionId)
        {
            // A mission is in progress when some skirmish match was created from a template whose
            // id equals the mission id.
            return matchService.GetSkirmishMatches().FirstOrDefault((m) => { return m.match_template_id == missionId; }) != null;
        }

        public bool IsCampaignMissionAcknowledged(string missionId)
        {
            return featureLockingService.FeatureLockStateForId(CAMPAIGN_MISSION_PREFIX + missionId) == FeatureLockState.Unlocked;
        }

        public CampaignNodeViewState GetCampaignMissionState(string id)
        {
            // Checks run in priority order: Locked, Completed, InProgress, Ready when the unlock
            // was acknowledged, and otherwise Disengaged, meaning unlocked but not yet
            // acknowledged.
            if (IsCampaignMissionLocked(id))
            {
                return CampaignNodeViewState.Locked;
            }
            else if (IsMissionCompleted(id))
            {
                return CampaignNodeViewState.Completed;
            }
            else if (IsCampaignMissionInProgress(id))
            {
                return CampaignNodeViewState.InProgress;
            }
            else if (IsCampaignMissionAcknowledged(id))
            {
                return CampaignNodeViewState.Ready;
            }
            else
            {
                return CampaignNodeViewState.Disengaged;
            }
        }

        bool IsLockedBasedOnPrereqs(List<string> prereqs)
        {
            // No prerequisites means unlocked; otherwise a single incomplete prerequisite is
            // enough to lock.
            if (prereqs == null || prereqs.Count == 0)
            {
                return false;
            }

            return (prereqs.Any((string prereq) => { return IsMissionCompleted(prereq) == false; }));
        }

        public bool IsMissionLockedBasedOnLevel(string id)
        {
            MissionVO mission = missionData[id];

            return IsLockedBasedOnLevel(mission.prerequisite_tag_records);
        }

        public long MissionLevelRequirement(string id)
        {
            MissionVO mission = missionData[id];

            // Returns -1 when the level does not lock the mission, so a met requirement reads the
            // same as none. For example, a tag quantity of 5 returns 5 for a level-3 player and -1
            // for a level-5 player.
            if (!IsLockedBasedOnLevel(mission.prerequisite_tag_records))
            {
                return -1;
            }

            // Cannot be null here, because the lock check above already found a level tag.
            var prereq = mission.prerequisite_tag_records.FirstOrDefault((p) => { return p.id == LEVEL_TAG_ID; });
            return prereq.quantity;
        }

        public bool IsSectionLockedBasedOnLevel(string id)
        {
            CampaignVO section = campaignData[id];

            return IsLockedBasedOnLevel(section.prerequisite_tag_records);
        }

        public long SectionLevelRequirement(string id)
        {
            CampaignVO section = campaignData[id];

            // Same rule as for missions: -1 unless the section's level tag currently locks it.
            if (!IsLockedBasedOnLevel(section.prerequisite_tag_records))
            {
                return -1;
            }

            var prereq = section.prerequisite_tag_records.FirstOrDefault((p) => { return p.id == LEVEL_TAG_ID; });
            return prereq.quantity;
        }

        public void AcknowledgeUnlock(string lockId, Action<bool> onComplete = null)
        {
            featureLockingService.AcknowledgeUnlock(CAMPAIGN_MISSION_PREFIX + lockId, onComplete);
        }

        bool IsLockedBasedOnLevel(List<PrerequisiteTagVO> prereqs)
        {
            if (prereqs == null || prereqs.Count == 0)
            {
                return false;
            }

            // Only the first level tag is considered; any later ones are ignored.
            PrerequisiteTagVO tag = prereqs.FirstOrDefault((p) => { return p.id == LEVEL_TAG_ID; });

            if (tag == null)
            {
                return false;
            }

            // The comparison is strict, so a tag of 10 locks a level-9 player and unlocks at level
            // 10.
            return tag.quantity > userModel.level;
        }
    }
}
