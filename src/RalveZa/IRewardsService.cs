using System;
using System.Collections.Generic;
using strange.extensions.promise.impl;

namespace RalveZa
{
	/// <summary>
	/// Contract for achievements, unit achievements and tier progression. Both claim methods return
	/// a Promise&lt;string&gt;.
	/// </summary>
	public interface IRewardsService
	{
		void RetrieveAchievements();
		Promise<string> ClaimAchievement( string achievement_id );
		List<AchievementVO> AvailableAchievements();
		void TrackAchievementEvent( string eventId, Action completeCallback = null );
		int GetNumberOfEvents( string event_id );
		int TotalAchievementCount();
		/// <summary>
		/// IsUnclaimedAchievement and IsClaimedAchievement are separate checks, so an achievement
		/// may pass neither of them.
		/// </summary>
		bool IsUnclaimedAchievement( AchievementVO a );
		bool IsClaimedAchievement( AchievementVO a );
		float GetAchievementProgress( AchievementVO achievementVO );
        string GetFormattedAchievementProgress(AchievementVO achievementVO);
        AchievementProgressTuple GetAchievementProgressTuple(AchievementVO achievementVO);
		// call this when an event description window is opened, and when an in match
		// event is completed (reset to 0)
		void ResetMatchAchievementGathering();
		
		// this is for the match summary window
		List<AchievementInfoData> GetMatchAchievementSummary( List<string> unitIds );

		// ----------------
		// UNIT ACHIEVEMENTS
		// ----------------
		List<AchievementVO> ClaimedAchievements( IEnumerable<AchievementVO> achs = null );
		/// <summary>
		/// When achs is null, the filter works on the service's own list instead of a passed-in
		/// one.
		/// </summary>
		List<AchievementVO> UnclaimedAchievements( IEnumerable<AchievementVO> achs = null );

		// first is newest
		List<AchievementVO> UnitAchievements();
		// getting only the unit achievements for a give unit class ID!!!
		// - call PartData.getClassIdFromTemplateId(unitClassId) <= if you have part ID
		List<AchievementVO> UnitAchievements(string unitClassId);

		// the current achievement for this unit class ID
		// NOTE: this will check to make sure it is the CURRENT achievement and
		// will return null if it's currently to be claimed
		AchievementVO UnitAchievement( string unitClassId );

		// return the total claimed achievements for this unit class id
		int UnitAchievementsClaimedCount( string unitClassId );

		// return the list of already claimed achievements for this unit class id
		List<AchievementVO> UnitAchievementsClaimed( string unitClassId );

		// returns the achievement if the current stats of the unit pass the criteria,
		// but the achievements have not been claimed
		AchievementVO UnitAchievementReadyToClaim( string unitClassId );

		/// <summary>
		/// Claims by unit class id, not by achievement id. The target is the current ready
		/// achievement for that class.
		/// </summary>
		Promise<string> ClaimUnitAchievement( string unitClassId );
		// ----------------
		// UNIT ACHIEVEMENTS
		// ----------------

		// Progression
		int GetTierCompletedAchievementCount(TierVO tier);
		int GetTotalUnitCompletedAchievementCount();

		void InitProgressionData();
		int GetTierProgress(TierVO tier);
		long GetLastViewedTier();
		/// <summary>
		/// Compares the current tier against the value saved by ResetTierValueViewed and exposed by
		/// GetLastViewedTier.
		/// </summary>
		bool HasTierChangedSinceLastView();
		void ResetTierValueViewed();
        // Progression

        // Triggers
        string GetPlanetTriggerIdCompletedAchievement();
        string GetCardTriggerIdCompletedAchievement();
        // Triggers

        void SendVisualNotificationIfNeeded(List<string> increasedEvents);
        /// <summary>
        /// Takes the TrackEventResult for one tracked event. SendVisualNotificationIfNeeded takes a
        /// list of event ids instead.
        /// </summary>
        void SendUnitAchievementVisualNotification(TrackEventResult trackEventResult);

        void CacheKnownProducts();
	}
}
