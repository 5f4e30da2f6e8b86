using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// Changes a match: a turn (its actions, the snapshot after it and whose turn is next), its
    /// settings or metadata, or unlocks it for a payment. update_sequence must be the server's,
    /// or the update is refused.
    /// </summary>
    public class UpdateMatchRequestVO : NetworkRequestVO<MatchResponseVO>
    {
        public string match_id;
        public string turn_actions;
        public string final_snapshot;
        public string next_player_id;
        public string match_settings;
        public int update_sequence;
        public List<string> cmds;
        public Dictionary<string, string> add_metadata;
        public Dictionary<string, string> remove_metadata;
        public Dictionary<string, int> payment;

        public UpdateMatchRequestVO(string matchId, string turnActions, string finalSnapshot, string nextPlayerId, string settings)
            : base("match/update")
        {
            match_id = matchId;
            turn_actions = turnActions;
            final_snapshot = finalSnapshot;
            next_player_id = nextPlayerId;
            match_settings = settings;
        }

        public UpdateMatchRequestVO(string matchId, Dictionary<string, int> payment)
            : base("match/update")
        {
            match_id = matchId;
            this.payment = payment;
        }
    }
}
