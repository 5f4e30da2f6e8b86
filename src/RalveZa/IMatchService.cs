using System;
using System.Collections.Generic;
using strange.extensions.promise.impl;

namespace RalveZa {
	
	public interface IMatchService
	{
        /// <summary>
        /// Reward data for the current match.
        /// </summary>
        RewardData matchRewardData { get; set;}
     
        /// <summary>
        /// Fetches active remote matches; both callbacks are optional.
        /// </summary>
        void RetrieveAllActiveRemoteMatches(MatchCollectionOperationSuccessHandler onMatchesRetrieved=null, MatchOperationFailureHandler onFailure = null);
 
        /// <summary>
        /// Fetches archived remote matches; both callbacks are optional.
        /// </summary>
        void RetrieveAllArchivedRemoteMatches(MatchCollectionOperationSuccessHandler onMatchesRetrieved=null, MatchOperationFailureHandler onFailure = null);

        /// <summary>
        /// Fetches only the listed match ids.
        /// </summary>
        void RetrieveMatchesWithMatchIds(List<String> matchIds, MatchCollectionOperationSuccessHandler onMatchesRetrieved = null, MatchOperationFailureHandler onFailure = null);

        /// <summary>
        /// Create a Match based on a given Mission
        /// </summary>
        Promise<MatchVO> CreateMissionMatch(string missionId, bool dontPushLoadingScreen = false);


        /// <summary>
        /// Create a new PVP match.
        /// </summary>
        /// <param name="mission">Mission.</param>
        /// <param name="onSuccess">On success.</param>
        /// <param name="onFailure">On failure.</param>
        void CreatePVPMatch(MissionVO mission, string opponentId, MatchOperationSuccessHandler onSuccess, MatchOperationFailureHandler onFailure);


        /// <summary>
        /// Create a new Pass and Play match.
        /// Typically used for debug.
        /// </summary>
        /// <param name="mission">Mission.</param>
        /// <param name="onSuccess">On success.</param>
        /// <param name="onFailure">On failure.</param>
        void CreatePassAndPlayMatch(MissionVO mission, MatchOperationSuccessHandler onSuccess, MatchOperationFailureHandler onFailure);

        /// <summary>
        /// Create a new CPU match.
        /// </summary>
        /// <param name="mission">Mission.</param>
        /// <param name="onSuccess">On success.</param>
        /// <param name="onFailure">On failure.</param>
        void CreateCpuMatch(MissionVO mission, MatchOperationSuccessHandler onSuccess, MatchOperationFailureHandler onFailure);

        /// <summary>
        /// Updates the match settings.
        /// </summary>
        /// <param name="match">Match.</param>
        /// <param name="settings">Settings.</param>
        /// <param name="onSuccess">On success.</param>
        /// <param name="onFailure">On failure.</param>
        void UpdateMatchSettings (MatchVO match, string settings, MatchOperationSuccessHandler onSuccess, MatchOperationFailureHandler onFailure);

        /// <summary>
        /// Updates the player match settings.
        /// </summary>
        /// <param name="matchId">Match identifier.</param>
        /// <param name="nextPlayer">Next player.</param>
        /// <param name="metadata">Metadata.</param>
        /// <param name="onSuccess">On success.</param>
        /// <param name="onFailure">On failure.</param>
        void UpdatePlayerMatchSettings (string matchId,
                                        string nextPlayer, 
                                        Dictionary<string, string> metadata,
                                        MatchOperationSuccessHandler onSuccess,
                                        MatchOperationFailureHandler onFailure   );


        /// <summary>
        /// Updates the match.
        /// </summary>
        /// <param name="matchId">Match identifier.</param>
        /// <param name="finalSnapshot">Final snapshot.</param>
        /// <param name="turnActions">Turn actions.</param>
        /// <param name="nextPlayerId">Next player identifier.</param>
        /// <param name="addMeta">Metadata to be added to the match</param>
        /// <param name="onSuccess">On success.</param>
        /// <param name="onFailure">On failure.</param>
        /// <param name="removeMeta">Metadata to be removed from the match</param>
        void UpdateMatch (string matchId,
                            string finalSnapshot,
                            string turnActions, 
                            string nextPlayerId,
                            Dictionary<string, string> addMeta,
                            MatchOperationSuccessHandler onSuccess,
                            MatchOperationFailureHandler onFailure, 
                            Dictionary<string, string> removeMeta = null);           

        /// <summary>
        /// Completes the match.
        /// </summary>
        /// <param name="matchId">Match identifier.</param>
        /// <param name="serverState">Server state.</param>
        /// <param name="winnerId">Winner identifier.</param>
        /// <param name="isSurrender">If set to <c>true</c> is surrender.</param>
        void CompleteMatch(string matchId, 
                            MatchServerState serverState, 
                            string winnerId, 
                            bool isSurrender,
                            CompleteMatchOperationSuccessHandler onSuccess,
                            MatchOperationFailureHandler onFailure);


        /// <summary>
        /// Acknowledges the match.
        /// </summary>
        /// <param name="matchId">Match identifier.</param>
        /// <param name="onSuccess">On success.</param>
        /// <param name="onFailure">On failure.</param>
        void AcknowledgeMatch(string matchId, 
                                CompleteMatchOperationSuccessHandler onSuccess, 
                                MatchOperationFailureHandler onFailure);


        /// <summary>
        /// Unlocks the match.
        /// </summary>
        /// <param name="matchId">Match identifier.</param>
        /// <param name="payment">Payment.</param>
        /// <param name="onSuccess">On Success.</param>
        /// <param name="onFailure">On Failure.</param>
        void UnlockMatch(string matchId, 
                        Dictionary<string, int> payment, 
                      MatchUnlockSuccessHandler onSuccess, 
                      MatchOperationFailureHandler onFailure);

		/// <summary>
		/// Validates the existing matches or removes them if they should not continue.
		/// </summary>
		void ValidateExistingMatches ();

        /// <summary>
        /// Deletes the match.
        /// </summary>
        /// <param name="matchId">Match identifier.</param>
        /// <param name="onSuccess">On success.</param>
        /// <param name="onFailure">On failure.</param>
        void DeleteMatch(string matchId, 
                        MatchOperationSuccessHandler onSuccess, 
                        MatchOperationFailureHandler onFailure);

        /// <summary>
        /// Declines the match.
        /// </summary>
        /// <param name="matchId">Match identifier.</param>
        /// <param name="onSuccess">On success.</param>
        /// <param name="onFailure">On failure.</param>
        void DeclineMatch(string matchId, 
                          MatchOperationSuccessHandler onSuccess, 
                          MatchOperationFailureHandler onFailure);


        /// <summary>
        /// Adds or updates the given match(es) in a cached match collection
        /// </summary>
        void UpdateMatchCollection(List<MatchVO> match);
		 
		/// <summary>
		/// Returns true if the player has already seen a battle in progress with this match id.
		/// This is used to determine if Launch Next etc should do nothing or begin battle.
		/// </summary>
		/// <returns><c>true</c>, if exists already was launched, <c>false</c> otherwise.</returns>
		/// <param name="id">Identifier.</param>
		bool MatchExists(string id);

        /// <summary>
        /// Return all matches for the passed-in type name.
        /// </summary>
        /// <returns>The matches by name.</returns>
        /// <param name="type">Match type name.</param>
        List<MatchVO> GetMatchesByType(MatchType type);

        /// <summary>
        /// Gets all matches of type with your turn.
        /// </summary>
        /// <returns>The matches of type with your turn.</returns>
        /// <param name="matchType">Match type.</param>
        List<MatchVO> GetMatchesOfTypeWithYourTurn(string matchType);

        /// <summary>
        /// Returns all PVP matches that have the player's turn.
        /// </summary>
        /// <returns>The pvp matches with your turn.</returns>
        List<MatchVO> GetPvpMatchesWithYourTurn();


        /// <summary>
        /// Returns all PVP matches that have the opponent's turn.
        /// </summary>
        /// <returns>The pvp matches with opponent turn.</returns>
        List<MatchVO> GetPvpMatchesWithOpponentTurn ();

        /// <summary>
        /// Gets all skirmish matches.
        /// </summary>
        /// <returns>The skirmish matches.</returns>
        List<MatchVO> GetSkirmishMatches ();


        /// <summary>
        /// Gets the practice matches.
        /// </summary>
        /// <returns>The practice matches.</returns>
        List<MatchVO> GetPracticeMatches ();

        /// <summary>
        /// Gets all matches that are completed and archived
        /// </summary>
        List<MatchVO> GetCompletedAndArchivedMatches ();

        /// <summary>
        /// Gets all non skirmish matches with your turn.
        /// </summary>
        /// <returns>The non skirmish matches with your turn.</returns>
        List<MatchVO> GetNonSkirmishMatchesWithYourTurn ();

        /// <summary>
        /// Gets the non skirmish matches with their turn.
        /// </summary>
        /// <returns>The non skirmish matches with their turn.</returns>
        List<MatchVO> GetNonSkirmishMatchesWithTheirTurn ();

        /// <summary>
        /// Returns true if the match with the passed-in id is synced.
        /// </summary>
        /// <returns><c>true</c>, if matchsynced, <c>false</c> otherwise.</returns>
        bool IsMatchSync (string matchId);

        /// <summary>
        /// Will return true if provided match is a PVP type and it has been accepted by both players.
        /// NOTE: matchIdToExclude is used to specifically return false if that match is the one in question,
        /// useful in some cases to move onto the next match.
        /// </summary>
        /// <returns><c>true</c>, if pvpand your turn was matchd, <c>false</c> otherwise.</returns>
        /// <param name="match">Match.</param>
        bool IsMatchPVPAndYourTurn (MatchVO match, 
                                    string matchIdToExclude);

        /// <summary>
        /// True when it is the local user's turn in this match.
        /// </summary>
        bool IsMatchYourTurn (MatchVO match);

        /// <summary>
        /// Returns if the passed in match is archived or not
        /// </summary>
        /// <returns><c>true</c>, if archived <c>false</c> otherwise.</returns>
        /// <param name="match">Match.</param>
        bool IsMatchArchived (MatchVO match);

        /// <summary>
        /// Number of completed matches in the cache.
        /// </summary>
        int GetCompletedMatchesCount ();

        /// <summary>
        /// Given a turn, this method returns the mission "day", think of it as English word based day
        /// </summary>
        /// <param name="currentTurn">Current turn.</param>
        int Day(int currentTurn);

        /// <summary>
        /// Gets the first available match in Ftue state.
        /// </summary>
        MatchVO FtueMatch();


        /// <summary>
        /// Archived matches are skipped unless includeArchived is true.
        /// </summary>
        MatchVO GetMatchById(string matchId, bool includeArchived = false);

        /// <summary>
        /// Gets the opponent.
        /// </summary>
        /// <returns>The opponent.</returns>
        /// <param name="match">Match.</param>
        PlayerVO Opponent (MatchVO match);

        /// <summary>
        /// Returns a string value or limited integer based on how many turns are left/played in passed-in match
        /// </summary>
        /// <returns>The points.</returns>
        /// <param name="match">Match.</param>
        string YourPoints (MatchVO match);

        /// <summary>
        /// Returns a string value or limited integer based on how many turns are left/played for the other opponent
        /// </summary>
        /// <returns>The points.</returns>
        /// <param name="match">Match.</param>
        string OpponentPoints (MatchVO match);


        /// <summary>
        /// Will return true if the Opponents identity is Known. This is used in cases the identity may not
		/// be known yet - for example in PvP matches when invited by name but user has not yet accepted match.
        /// </summary>
        /// <returns><c>true</c>, if opponent known was ised, <c>false</c> otherwise.</returns>
        /// <param name="match">Match.</param>
        bool IsOpponentKnown (MatchVO match);


        /// <summary>
        /// If the match is over, this will return if the current, logged-in user is the winner.
        /// </summary>
        /// <returns><c>true</c>, if current user is winner was ised, <c>false</c> otherwise.</returns>
        /// <param name="match">Match.</param>
        bool IsCurrentUserWinner (MatchVO match);

        /// <summary>
        /// Returns true if given match is in one final of the end states (win, lose, draw)
        /// </summary>
        /// <returns><c>true</c>, if matchcompleted <c>false</c> otherwise.</returns>
        /// <param name="match">Match.</param>
        bool IsMatchCompleted (MatchVO match);

        /// <summary>
        /// Will return true if match is in a state that the user has requested a match to be deleted
        /// and it is currently in the process of being removed from remote match list.
        /// </summary>
        /// <returns><c>true</c>, if matchdeleted <c>false</c> otherwise.</returns>
        /// <param name="match">Match.</param>
        bool IsMatchDeclined (MatchVO match);

        /// <summary>
        /// True while matchmaking is in progress.
        /// </summary>
        bool IsInMatchMakingState ();


        /// <summary>
        /// Sync check that excludes AI opponents.
        /// </summary>
        bool IsMatchNonAISync (MatchVO match);
	}
}
