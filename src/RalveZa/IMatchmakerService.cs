using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Service to handle allowing the client to talk to our MatchmakerController for real time
    /// matchmaking purposes.
    /// </summary>
    public interface IMatchmakerService
    {
        /// <summary>
        /// onMatchFound fires when an opponent is found, separate from the request success and
        /// failure callbacks.
        /// </summary>
        void EnterMatchmaking(MatchmakerModel mmModel, Action onMatchFound, MatchmakerSuccessHandler onSuccess, MatchmakerFailureHandler onFailure);
        /// <summary>
        /// Cancels locally without callbacks.
        /// </summary>
        void CancelMatchmaking();
        /// <summary>
        /// Sends a cancel request and reports its outcome.
        /// </summary>
        void CancelMatchmakingRequest(MatchmakerSuccessHandler onSuccess, MatchmakerFailureHandler onFailure);

        /// <summary>
        /// True while queued for matchmaking.
        /// </summary>
        bool IsInMatchMakingState ();

        /// <summary>
        /// Cached queues; call RetrieveMatchmakerQueues to refresh.
        /// </summary>
        List<MatchmakerVO> GetMatchmakerQueues();
        /// <summary>
        /// Fetches the queue list from the server.
        /// </summary>
        void RetrieveMatchmakerQueues();
    }
}
