namespace RalveZa
{
    /// <summary>
    /// Ends a match in the given server state, with its winner.
    /// </summary>
    public class CompleteMatchRequestVO : NetworkRequestVO<MatchResponseVO>
    {
        public string match_id;
        public string state;
        public string winner_id;
        public bool is_surrender;
        public int update_sequence;

        public CompleteMatchRequestVO(string matchId, MatchServerState serverState, string winnerId, bool isSurrender)
            : base("match/complete")
        {
            match_id = matchId;
            state = serverState.id;
            winner_id = winnerId;
            is_surrender = isSurrender;
        }
    }
}
