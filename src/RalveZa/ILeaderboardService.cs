using strange.extensions.promise.impl;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Fetches raw leaderboard data for the leaderboard service; the result arrives through a
    /// promise.
    /// </summary>
    public partial interface ILeaderboardDataProvider
    {
        /// <summary>
        /// The promise may resolve with an empty list when no leaderboards apply.
        /// </summary>
        Promise<List<LeaderboardVO>> GetLeaderboardData();
    }

    /// <summary>
    /// Leaderboard queries, cached results and prize claims; Init is expected before other calls.
    /// </summary>
    public interface ILeaderboardService
    {
        /// <summary>
        /// Sets up the service before any leaderboard request is made.
        /// </summary>
        void Init();

        /// <summary>
        /// Retrieves all qualifying leaderboards (limits results to leaderboards that the user has qualified for) 
        /// e.g. a user who has completed all 4 missions will receive any leaderboards attached to any of the 4 mission types he has completed.
        /// </summary>
        /// <param name="onLeaderboardRetrieved">On leaderboard retrieved.</param>
        void GetAllLeaderboards (LeaderboardRetrievedHandler onLeaderboardRetrieved);

        /// <summary>
        /// Retrieve the result of a leadboard request by its type.
        /// </summary>
        /// <returns>The cached leaderboard.</returns>
        /// <param name="type">The type of leadboard you're requesting.</param>
        LeaderboardModel GetCachedLeaderboard();
        /// <summary>
        /// Looks up the cache by leaderboard type; the overload without a type returns a cached
        /// board without selecting one.
        /// </summary>
        LeaderboardModel GetCachedLeaderboard(string type);


        /// <summary>
        /// Requests whichever leaderboard the service treats as default.
        /// </summary>
        void GetDefaultLeaderboard (LeaderboardRetrievedHandler onLeaderboardRetrieved);
        /// <summary>
        /// First page of scores for a type; use GetAdditionalLeaderboardScores to page further.
        /// </summary>
        void GetInitialLeaderboardScores (string leaderboardType, LeaderboardRetrievedHandler onLeaderboardRetrieved);
        /// <summary>
        /// Pages from the loaded set; count defaults to 10, lowerRank selects direction,
        /// includeMyRank adds the user's own entry.
        /// </summary>
        void GetAdditionalLeaderboardScores (string leaderboardType, LeaderboardRetrievedHandler onLeaderboardRetrieved, int count = 10, bool lowerRank = false, bool includeMyRank = false);

        /// <summary>
        /// Checks if there is a service call currently being executed to update a leadboard results with the given leadboard type.
        /// </summary>
        /// <returns><c>true</c> if there is an outstanding request for the leaderboard type; otherwise, <c>false</c>.</returns>
        /// <param name="type">The type of leadboard to check.</param>
        bool OutstandingRequest(string type);

        /// <summary>
        /// Determines whether a leaderboard prize is received and ready to claim.
        /// </summary>
        /// <returns><c>true</c> if this instance is there a leaderboard prize is received and ready to claim; otherwise, <c>false</c>.</returns>
        bool IsPrizeReadyToClaim ();

        /// <summary>
        /// Gets the prize.
        /// </summary>
        /// <returns>The prize.</returns>
        List<List<ProductRecordVO>> GetPrize ();
        /// <summary>
        /// Rank that earned the pending prize.
        /// </summary>
        int GetPrizeRank ();
        /// <summary>
        /// Display text describing the pending prize.
        /// </summary>
        string GetPrizeInfoString();

        /// <summary>
        /// Claims the pending prize; check IsPrizeReadyToClaim first.
        /// </summary>
        void ClaimPrize (LeaderboardPrizeClaimHandler handler);

        /// <summary>
        /// Cached type list unless forceServerfetch requests a fresh fetch.
        /// </summary>
        Promise<List<string>> GetLeaderboardTypes(bool forceServerfetch = false);
        /// <summary>
        /// Result is delivered both via the handler and via the promise.
        /// </summary>
        Promise<Dictionary<string, LeaderboardVO>> RefreshActiveLeaderboards(LeaderboardRefreshHandler handler = null, bool forceServerFetch = false);
        
    }
}
