using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// The matchmaker's reply; return_code tells how a cancel went, and available_queues lists the
    /// queues when they were asked for.
    /// </summary>
    public class MatchmakerResponseVO : NetworkResponseVO
    {
        public List<MatchmakerVO> available_queues;
    }
}
