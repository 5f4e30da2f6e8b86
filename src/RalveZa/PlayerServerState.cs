/*
 * Registers the four player server states by id in a static lookup and an ordered list, created on
 * first construction since neither has an initializer. GetById returns the instance for an id, or
 * null for an unknown one.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public class PlayerServerState
	{
		static Dictionary<string, PlayerServerState> idDict;
		static List<PlayerServerState> _all;

		public static PlayerServerState CREATOR = new PlayerServerState("creator");
		public static PlayerServerState NORESPONSE = new PlayerServerState("noresponse");
		public static PlayerServerState ACCEPTED = new PlayerServerState("accepted");
		public static PlayerServerState DECLINED = new PlayerServerState("declined");

		private string _id;

		public PlayerServerState(string id)
		{
			// setup static stuff
			if (idDict == null)
			{
				idDict = new Dictionary<string, PlayerServerState>();
			}
			if (_all == null)
			{
				_all = new List<PlayerServerState>();
			}

			// add ourselves to static membership collection
			_all.Add(this);

			this.id = id;
		}

		public string id 
		{ 
			get 
			{ 
				return _id; 
			}

			set 
			{
				_id = value;
				// A repeated id makes Dictionary.Add throw ArgumentException, so each id maps to
				// one instance.
				idDict.Add(value, this);
			}
		}

		public static PlayerServerState GetById(string id)
		{
			PlayerServerState returnVal = null;
			idDict.TryGetValue(id, out returnVal);
			return returnVal;
		}

		public static List<PlayerServerState> all
		{
			get
			{
				return _all;
			}
		}
	}
}
