/*
 * Declares the callback delegate types that asynchronous match, matchmaking, purchase, profile,
 * leaderboard and quest operations use to hand back results. Match and matchmaker operations split
 * success and failure into separate delegates, with failures carrying only a message string. Most
 * of the others pass a result object together with a success flag.
 */
namespace RalveZa
{
    public delegate void MatchOperationSuccessHandler(MatchVO createdMatch);
    /// <summary>
    /// Hands back the unlocked match together with a list of item balance changes and a return code
    /// string.
    /// </summary>
    public delegate void MatchUnlockSuccessHandler(MatchVO match, System.Collections.Generic.List<ItemVO> balanceUpdate, string returnCode);
    public delegate void MatchCollectionOperationSuccessHandler(System.Collections.Generic.List<MatchVO> matches);
    public delegate void MatchOperationFailureHandler(string errorMessage);
    public delegate void MatchmakerSuccessHandler(MatchVO match);
    public delegate void MatchmakerFailureHandler(string errorText);
    
    public delegate void ProfilePicRetrievedHandler(UnityEngine.Texture2D texture);
    
    public delegate void PurchaseResponseHandler(PurchaseResponseVO purchaseTransaction, bool success);
    public delegate void NudgeHandler(MatchVO match, bool success);
    public delegate void PlayerProfileResponseHandler(GetPlayerProfileResponseVO playerProfile, bool success);
    public delegate void ProductEntryResponseHandler(GetProductEntryResponseVO productResponse, bool success);
    public delegate void LeaderboardRetrievedHandler(LeaderboardModel model, bool success);
    public delegate void LeaderboardRefreshHandler(System.Collections.Generic.Dictionary<string, LeaderboardVO> leaderboards);
    /// <summary>
    /// reward_records is a list of lists of product records. It arrives alongside the balance and
    /// item lists and a success flag.
    /// </summary>
    public delegate void LeaderboardPrizeClaimHandler(System.Collections.Generic.List<ItemVO> balance, System.Collections.Generic.List<ItemVO> items, System.Collections.Generic.List<System.Collections.Generic.List<ProductRecordVO>> reward_records, bool success);
    public delegate void QuestRedeemedHandler(System.Collections.Generic.List<ItemVO> balance, System.Collections.Generic.List<ItemVO> inventory_items, QuestVO redeemedQuest, bool success);

}
