/*
 * Defines the data types for tracked match events: parameters for reporting an event, reported
 * results, running totals keyed by event id, and part counters. A part counter reports its event
 * once a set number of non-preview increments is reached. TrackEventInfo creates counters for two
 * event ids, each with a threshold of 2, and routes increments by id. It ignores ids that have no
 * counter. A counter reports through the match track event service with an amount of 1.
 */
using System.Collections.Generic;

namespace RalveZa
{

    public class TrackEventParams
    {
        public string turboId;
        public string trackEventId;
        public long amount;
        public bool isPreview;
        public UnitModel unit;

        /// <summary>
        /// This overload leaves unit null.
        /// </summary>
        public TrackEventParams(string turboId, string trackEventId, long amount, bool isPreview)
        {
            this.turboId = turboId;
            this.trackEventId = trackEventId;
            this.amount = amount;
            this.isPreview = isPreview;
        }

        public TrackEventParams(string turboId, string trackEventId, long amount, bool isPreview, UnitModel unit)
        {
            this.turboId = turboId;
            this.trackEventId = trackEventId;
            this.amount = amount;
            this.isPreview = isPreview;
            this.unit = unit;
        }
    }


	public class TrackEventResult
	{
        public string trackEventId;
        public long amount;
        public long newTotal;
        public UnitModel unit;

        public string ToString()
		{
			return "TrackEventResult: " + trackEventId + " : " + amount + " : " + newTotal;
		}
	}

	public class CommandTrackEventResult
	{
		public List<TrackEventResult> trackEventResults = new List<TrackEventResult>();
	}

	public class TrackEvent
    {
        public string event_id;
        public long total;

        public TrackEvent(string eventId, long total)
        {
            this.event_id = eventId;
            this.total = total;
        }
    }

    public class TrackEventPartCounter
    {
        public string trackEventId;
        public long threashold;
        public int counter;

        public TrackEventPartCounter(string trackEventId, long threashold)
        {
            this.trackEventId = trackEventId;
            this.threashold = threashold;
        }

        public void Inc(string turboId, bool isPreview)
        {
            // A value of -1 marks a counter that has already fired; it ignores every increment
            // until Reset sets it back to 0.
            if (counter == -1)
            {
                return;
            }

            if (!isPreview)
            {
                counter++;
                // Since the counter is incremented before the check, a threshold of 0 or less is
                // never matched. With a threshold of 2, the second real increment reports and
                // disables the counter.
                if (counter == threashold)
                {
                    BattleCoreInjections.singletons.matchTrackEventService.AddTrackEvent(new TrackEventParams(turboId, trackEventId, 1, isPreview));
                    counter = -1;
                }
            }
            else
            {
                // A preview leaves the counter unchanged but reports if the next real increment
                // would fire. With a threshold of 2 and a counter of 1, every preview reports.
                if (counter + 1 == threashold)
                {
                    BattleCoreInjections.singletons.matchTrackEventService.AddTrackEvent(new TrackEventParams(turboId, trackEventId, 1, isPreview));
                }
            }
        }

        public void Reset()
        {
            counter = 0;
        }
    }

    public class TrackEventInfo
    {
        
        public Dictionary<string, TrackEvent> trackEvents = new Dictionary<string, TrackEvent>();
        public Dictionary<string, TrackEventPartCounter> trackEventPartCounters = new Dictionary<string, TrackEventPartCounter>();
        
        public TrackEventInfo()
        {
            AddPartCounter("achevent_senso_killstreak", 2);
            AddPartCounter("achevent_zombie_zombboyz", 2);
        }

        public void ResetPartCounters()
        {
            foreach (var trackEvent in trackEventPartCounters)
            {
                trackEvent.Value.Reset();
            }
        }

        public void IncPartCounter(string turboId, string trackEventId, bool isPreview)
        {
            if(trackEventPartCounters.TryGetValue(trackEventId, out TrackEventPartCounter trackEventPartCounter))
            {
                trackEventPartCounter.Inc(turboId, isPreview);
            }
        }

        public void AddPartCounter(string trackEventId, long threashold)
        {
            // Dictionary.Add throws if the id already has a counter, so each event id can be added
            // only once.
            trackEventPartCounters.Add(trackEventId, new TrackEventPartCounter(trackEventId, threashold));
        }
    }
}
