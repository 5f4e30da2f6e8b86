using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// The new totals of the events tracked.
    /// </summary>
    public class TrackEventResponseVO : NetworkResponseVO
    {
        public List<EventVO> events;
    }
}
