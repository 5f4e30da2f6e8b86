/*
 * Campaign progress contract. It reports section and mission states as CampaignNodeViewState,
 * checks locks and completion, gives the next Ftue mission, and acknowledges unlocks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace RalveZa
{
    public interface ICampaignService
    {
        void Init();

        CampaignNodeViewState GetCampaignSectionState(string id);

        bool IsCampaignSectionLocked(string id);

        bool IsCampaignSectionCompleted(string id);

        CampaignNodeViewState GetCampaignMissionState(string id);

        bool IsMissionCompleted(string missionId);

        string NextFtueMissionId();

        bool IsCampaignMissionInProgress(string missionId);

		/// <summary>
		/// Each level lock pairs a check with the level it needs, once for missions and once for
		/// sections.
		/// </summary>
		bool IsMissionLockedBasedOnLevel(string id);
		long MissionLevelRequirement(string id);

		bool IsSectionLockedBasedOnLevel(string id);
		long SectionLevelRequirement(string id);

        void AcknowledgeUnlock(string lockId, Action<bool> onComplete = null);

        Dictionary<string, CampaignVO> mainCampaign { get; }

        Dictionary<string, CampaignVO> trainingCampaign { get; }

        /// <summary>
        /// The only settable member here; it holds the node view of the current section.
        /// </summary>
        CampaignMissionNodeView currentCampaignSection { get; set; }

        int numberOfDisengagedMissions { get; }
    }
}
