using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// Counts achievement events: each event's total grows by the count given.
    /// </summary>
    public class TrackEventRequestVO : NetworkRequestVO<TrackEventResponseVO>
    {
        public List<EventVO> events = new List<EventVO>();

        public TrackEventRequestVO()
            : base("event/track")
        {
        }

        public void AddEvent(string eventId, int count)
        {
            events.Add(new EventVO { event_id = eventId, total = count });
        }
    }
}
