/*
 * Maps string ids such as "match_created" or "server_time" to shared ItemType instances. Each
 * constructor call registers its instance in a static dictionary, and GetById turns an incoming id
 * string back into that instance. ParseData is a separate generic helper that deserializes a JSON
 * payload with Newtonsoft.Json into the requested type. Because ids are dictionary keys, every
 * predefined value uses a distinct string.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
namespace RalveZa
{
	public class ItemType
	{
		public static ItemType NOTIFICATION_SUMMARY = new ItemType("notification_summary");

		public static ItemType NOTIFICATION = new ItemType("notification");

		public static ItemType MATCH_CREATED = new ItemType("match_created");

		public static ItemType MATCH_CREATED_INVITE = new ItemType("match_created_invite");

		public static ItemType MATCH_UPDATED = new ItemType("match_updated");

		public static ItemType MATCH_COMPLETED = new ItemType("match_completed");

		public static ItemType MATCHMAKER_INVITE = new ItemType("matchmaker_invite");

		public static ItemType MATCHMAKER_CANCEL = new ItemType("matchmaker_cancel");

		public static ItemType MATCH_DIRECT_CHALLENGE_INVITE = new ItemType("match_direct_challenge_invite");

		public static ItemType PVP_TIER_UPDATED = new ItemType("pvp_tier_updated");

		public static ItemType PVP_CRED_UPDATED = new ItemType("pvp_cred_updated");

		public static ItemType SYSTEM_MESSAGE = new ItemType("system_message");

		public static ItemType CLIENT_RESTART = new ItemType("client_restart");

		public static ItemType SETUP_SERVER_URLS = new ItemType("setup_server_urls");

		public static ItemType CHAT_CREATED = new ItemType("chat_created");

		public static ItemType CHAT_CREATED_INVITE = new ItemType("chat_created_invite");

		public static ItemType CHAT_UPDATED = new ItemType("chat_updated");

		public static ItemType QUEST_CREATED = new ItemType("quest_created");

		public static ItemType QUEST_UPDATED = new ItemType("quest_updated");

		public static ItemType QUEST_COMPLETED = new ItemType("quest_completed");

		public static ItemType NEWS_UPDATED = new ItemType("news_updated");

		public static ItemType INVENTORY_UPDATED = new ItemType("inventory_updated");

		public static ItemType XP_CHANGED = new ItemType("xp_changed");

		public static ItemType LEADERBOARD_REWARD = new ItemType("leaderboard_reward");

		/// <summary>
		/// Registered and looked up as "leaderboard_refresh", not by the field's name.
		/// </summary>
		public static ItemType LEADERBOARD_NOTIFICATION_REFRESH = new ItemType("leaderboard_refresh");

		public static ItemType LEVEL_CHANGED = new ItemType("level_changed");

		public static ItemType EVENTS = new ItemType("events");

		public static ItemType SERVER_TIME = new ItemType("server_time");

		private static Dictionary<string, ItemType> idDict;

		private string _id;

		public ItemType(string id)
		{
			// Static initializers run in textual order, so the instances above are constructed
			// while idDict is still null; it has no initializer of its own, so the first
			// construction creates it.
			if (idDict == null)
			{
				idDict = new Dictionary<string, ItemType>();
			}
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
				// Dictionary.Add throws ArgumentException for an id that is already registered, so
				// a second instance with the same id fails in its constructor.
				idDict.Add(value, this);
			}
		}

		/// <summary>
		/// Returns null for an unregistered id instead of throwing; a null id makes TryGetValue
		/// throw ArgumentNullException.
		/// </summary>
		public static ItemType GetById(string id)
		{
			ItemType value = null;
			idDict.TryGetValue(id, out value);
			return value;
		}

		public static T ParseData<T>(string data)
		{
			// Null or empty text yields default(T), for example null for a class type or 0 for
			// int, without calling the deserializer.
			if (string.IsNullOrEmpty(data))
			{
				return default(T);
			}
			return JsonConvert.DeserializeObject<T>(data);
		}
	}
}
