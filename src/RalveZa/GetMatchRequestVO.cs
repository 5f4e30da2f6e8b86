/*
 * Asks the server for the matches whose ids are given, sending the list as match_ids.
 */
using System.Collections.Generic;

namespace RalveZa
{
    public class GetMatchRequestVO : NetworkRequestVO<MatchResponseVO>
    {
        public List<string> match_ids;

        public GetMatchRequestVO(List<string> matchIds)
            : base("match/get")
        {
            match_ids = matchIds;
        }
    }
}
