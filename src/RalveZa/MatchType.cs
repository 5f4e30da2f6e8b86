/*
 * Registers the four match types, each with an id, a display name and an enum value, in a static
 * id lookup and a list filled as instances are built. GetById maps a server id string to its
 * instance or null.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public class MatchType
	{
		static Dictionary<string, MatchType> idDict;
		static List<MatchType> _all;

		string _id;
		string _name;
		MatchTypeEnum _enumType;

		public static MatchType PVP = new MatchType("pvp", "Player vs Player");
		public static MatchType PNP = new MatchType("pnp", "Pass and Play");
		public static MatchType PVE = new MatchType("pve", "Player vs Environment");
		public static MatchType CPU = new MatchType("cpu", "Player vs CPU");

		public MatchType(string id, string name)
		{
			// setup static stuff
			if (idDict == null)
			{
				idDict = new Dictionary<string, MatchType>();
			}
			if (_all == null)
			{
				_all = new List<MatchType>();
			}

			// add ourselves to static membership collection
			_all.Add(this);
			
			this.id = id;
			this.name = name;
			// Derived from the id alone, so any id other than the four gives
			// MatchTypeEnum.INVALID.
			this.enumType = GetMatchTypeEnum(id);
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
				// A repeated id makes Dictionary.Add throw ArgumentException, so ids stay unique.
				idDict.Add(value, this);
			}
		}

		public string name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		public MatchTypeEnum enumType
		{
			get
			{
				return _enumType;
			}
			set
			{
				_enumType = value;
			}
		}

		public static MatchType GetById(string id)
		{
			MatchType returnVal = null;
			// A null id makes TryGetValue throw ArgumentNullException.
			idDict.TryGetValue(id, out returnVal);
			return returnVal;
		}

		public static List<MatchType> all
		{
			get
			{
				return _all;
			}
		}

		public static MatchTypeEnum GetMatchTypeEnum(string id)
		{
			if (id == "pvp")
				return MatchTypeEnum.PVP;

			if (id == "pnp")
				return MatchTypeEnum.PNP;

			if (id == "cpu")
				return MatchTypeEnum.CPU;

			if (id == "pve")
				return MatchTypeEnum.PVE;

			return MatchTypeEnum.INVALID;
		}
	}
}
