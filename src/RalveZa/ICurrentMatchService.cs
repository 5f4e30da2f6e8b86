/*
 * Current match contract. It loads a MatchVO into a MatchModel and unloads it. It completes,
 * acknowledges, updates or resyncs the match with the server through success and failure handlers.
 * It also answers what kind of match is running and whose turn it is.
 */
using System;
using System.Collections.Generic;

namespace RalveZa
{
		/// <summary>
		/// Success handler for complete and acknowledge; it carries the match, the balance changes,
		/// and two lists of inventory items.
		/// </summary>
		public delegate void CompleteMatchOperationSuccessHandler(MatchVO match, List<ItemVO> balanceUpdate, List<ItemVO> inventoryItems, List<ItemVO> updatedInventoryItems);

		public interface ICurrentMatchService
		{
				MatchModel currentMatch { get; }
				DateTime matchCreatedTimeStamp { get; }
				void LoadCurrentMatch(MatchVO matchVO,bool loadInToExistingMatch = false);
				/// <summary>
				/// A caller may pass a match to load once unloading ends; onComplete is optional.
				/// </summary>
				void UnloadCurrentMatch(MatchVO matchToLoadAfter = null, Action onComplete = null);
				void AcknowledgeCurrentMatch(CompleteMatchOperationSuccessHandler onSuccess, MatchOperationFailureHandler onFailure);
				void CompleteCurrentMatch(CompleteMatchOperationSuccessHandler onSuccess, MatchOperationFailureHandler onFailure);
				void UpdateCurrentMatch(MatchOperationSuccessHandler onSuccess, MatchOperationFailureHandler onFailure);
				void UpdatePlayerMatchSettings(Dictionary<string, string> metadata
						, MatchOperationSuccessHandler onSuccess = null
						, MatchOperationFailureHandler onFailure = null);

				bool matchSceneIsUnloading { get; }
				bool matchSceneIsLoading { get; }
				bool loadInToExistingMatch { get; }
				MatchModel SetCurrentMatchModel(MatchVO match);
				void ReSyncMatchData(Action<MatchModel> onUpdateSuccess, MatchOperationFailureHandler onUpdateFailed);
				bool HasCurrentMatch();
				bool IsPNPMatch();
				bool IsCPUMatch();
				bool IsPVEMatch();
				bool IsFtueMatch();
				bool IsCPUorPVEMatch();
				bool IsPVPMatch();
				bool IsPracticeMatch();
				bool IsPVPAsyncMatch();
				bool IsPVPSyncMatch();
				bool IsPVPAIMatch();		
				bool HasMatchAI();
				/// <summary>
				/// Turn checks cover the user, the sync receiver, the sync sender and the AI.
				/// </summary>
				bool IsUserTurn();
				bool IsSyncReceiverTurn();
				bool IsSyncSenderTurn();
				bool IsAITurn();
				bool AllowUserEndTurn();
				bool HasNoDeck();
				
		}
}
