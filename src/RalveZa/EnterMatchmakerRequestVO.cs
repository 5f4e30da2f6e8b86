using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// A matchmaker call; its metadata names the action ("enter", "cancel", "cancel_check" or
    /// "get" for the queues). A match found comes back as a match notification.
    /// </summary>
    public class EnterMatchmakerRequestVO : NetworkRequestVO<MatchmakerResponseVO>
    {
        public string match_type;
        public string map_id;
        public string match_queue;
        public string opponent_id;
        public Dictionary<string, string> metadata;

        public EnterMatchmakerRequestVO(MatchmakerModel model)
            : base("matchmaker")
        {
            match_type = model.matchType.id;
            map_id = model.mapId;
            match_queue = model.matchQueue;
            opponent_id = model.opponentId;
            metadata = model.metadata;
        }

        /// <summary>
        /// Stops the call: it is not sent if it has not been, and its reply is dropped.
        /// </summary>
        public void Cancel()
        {
            cancelled = true;
        }
    }
}
