/*
 * Keeps a fixed set of match server states, each built from an id string that registers the
 * instance in a static id lookup and an ordered list. Neither collection has an initializer, so
 * the constructor creates both on first use. GetById maps a server id to its instance, and
 * IsComplete treats the three completed ids as finished.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public class MatchServerState
	{
		static Dictionary<string, MatchServerState> idDict;
		static List<MatchServerState> _all;

		public static MatchServerState NORESPONSE = new MatchServerState ("noresponse");
		public static MatchServerState INITIATING = new MatchServerState ("initiating");
		public static MatchServerState INPROGRESS = new MatchServerState ("inprogress");
		public static MatchServerState COMPLETED_DECLINED = new MatchServerState ("completed-declined");
		public static MatchServerState COMPLETED_VICTORY = new MatchServerState ("completed-victory");
		public static MatchServerState COMPLETED_SURRENDER = new MatchServerState ("completed-surrender");

		string _id;

		public MatchServerState (string id)
		{
			// setup static stuff
			if (idDict == null)
			{
				idDict = new Dictionary<string, MatchServerState>();
			}
			if (_all == null)
			{
				_all = new List<MatchServerState>();
			}

			// add ourselves to static membership collection
			_all.Add(this);

			this.id = id;
		}

		public string id { 
			get 
			{ 
				return _id; 
			} 
			set 
			{
				_id = value;
				// Dictionary.Add throws ArgumentException on a repeated id, so each id belongs to
				// one instance.
				idDict.Add(value, this);
			}
		}

		public bool isComplete
		{
			get
			{
				return IsComplete (id);
			}
		}

		public static MatchServerState GetById(string id)
		{
			MatchServerState returnVal = null;
			idDict.TryGetValue(id, out returnVal);
			return returnVal;
		}

		public static List<MatchServerState> all
		{
			get
			{
				return _all;
			}
		}

		public static bool IsComplete(string id)
		{
			return (id == COMPLETED_DECLINED.id) || (id == COMPLETED_SURRENDER.id) || (id == COMPLETED_VICTORY.id);
		}
	}
}
