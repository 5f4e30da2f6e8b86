using System.Collections.Generic;
using Newtonsoft.Json;

namespace RalveZa
{
    /// <summary>
    /// Starts a match of match_type on map_id against opponent_id (a player, or the CPU's
    /// profile), from the match template match_template_id.
    /// </summary>
    public class CreateMatchRequestVO : NetworkRequestVO<MatchResponseVO>
    {
        public string match_type;
        public string map_id;
        public string opponent_id;
        /// <summary>
        /// The MatchSettingsVO as JSON, as MatchVO keeps it.
        /// </summary>
        public string match_settings;
        public Dictionary<string, string> metadata;
        public string match_template_id;

        public CreateMatchRequestVO(MatchType matchType, string mapId, string opponentId, MatchSettingsVO settings, Dictionary<string, string> metadata, string templateId)
            : base("match/create")
        {
            match_type = matchType.id;
            map_id = mapId;
            opponent_id = opponentId;
            match_settings = settings != null ? JsonConvert.SerializeObject(settings) : null;
            this.metadata = metadata;
            match_template_id = templateId;
        }
    }
}
