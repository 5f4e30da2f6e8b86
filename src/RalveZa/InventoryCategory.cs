/*
 * Holds the inventory categories as shared read-only InventoryCategoryBase instances, each built
 * from a string id. It also has a public list of categories that has to be assigned before use.
 * GetAllTagsExceptCurrency turns that list into a list of id strings and leaves out the currency
 * id. Code that works with ids should match on the id strings, because several field names differ
 * from their ids.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public static class InventoryCategory
	{
		/// <summary>
		/// GetAllTagsExceptCurrency walks this list. It must be assigned before that call, because
		/// foreach over a null list throws NullReferenceException. The order of the list sets the
		/// order of the returned tags.
		/// </summary>
		public static List<InventoryCategoryBase> inventoryCategories;

		/// <summary>
		/// Each field wraps one id string. The shared instances are read-only, so code compares
		/// against these objects or their id values and does not create its own copies.
		/// </summary>
		public static readonly InventoryCategoryBase ATTACHMENT = new InventoryCategoryBase ( "attachment" );
		public static readonly InventoryCategoryBase UNIT = new InventoryCategoryBase ( "unit" );
		public static readonly InventoryCategoryBase UPGRADE = new InventoryCategoryBase ( "upgrade" );
		public static readonly InventoryCategoryBase GACHA = new InventoryCategoryBase ( "gacha" );
		/// <summary>
		/// This id has a hyphen, while the other ids use underscores. GetAllTagsExceptCurrency
		/// removes exactly this id, so changing it also changes what that method leaves out.
		/// </summary>
		public static readonly InventoryCategoryBase CURRENCY = new InventoryCategoryBase ( "currency-balance" );
		public static readonly InventoryCategoryBase FUSION_TXN = new InventoryCategoryBase ( "fusion_txn" );
		public static readonly InventoryCategoryBase CEO_BAY = new InventoryCategoryBase ( "ceo_bay" );
		public static readonly InventoryCategoryBase QUEST_MANAGER = new InventoryCategoryBase ( "quest_manager" );
		public static readonly InventoryCategoryBase QUEST_TYPE_LOGIN = new InventoryCategoryBase ( "quest_type_login" );
		public static readonly InventoryCategoryBase QUEST_TYPE_DAILY = new InventoryCategoryBase ( "quest_type_daily" );
		public static readonly InventoryCategoryBase QUEST_TYPE_GACHA = new InventoryCategoryBase ( "quest_type_gacha" );
		public static readonly InventoryCategoryBase ARMY_LINE = new InventoryCategoryBase ( "army_line" );
		/// <summary>
		/// The id here is "skin_super", not a form of the field name. The next field, SUPER_POWERS,
		/// uses "super_powers", so the two are separate categories.
		/// </summary>
		public static readonly InventoryCategoryBase SUPERPOWER = new InventoryCategoryBase ( "skin_super" );
		public static readonly InventoryCategoryBase SUPER_POWERS = new InventoryCategoryBase ( "super_powers" );
		public static readonly InventoryCategoryBase ALLIANCE = new InventoryCategoryBase ( "alliance" );
		public static readonly InventoryCategoryBase KEYCARD = new InventoryCategoryBase ( "keycard" );
		/// <summary>
		/// These four entries pass a second true argument to the constructor. Every other entry
		/// passes only the id.
		/// </summary>
		public static readonly InventoryCategoryBase FEATURES = new InventoryCategoryBase ( "features", true );
		public static readonly InventoryCategoryBase FEATURE_ACKNOWLEDGEMENT = new InventoryCategoryBase ( "feature_acknowledgement", true );
		public static readonly InventoryCategoryBase UNIT_UPGRADE_UNLOCK_TIMERS = new InventoryCategoryBase ( "unit_upgrade_unlock_timers", true );
		public static readonly InventoryCategoryBase NAME_TURBO_USERNAME = new InventoryCategoryBase("name_turbo_username", true);
		public static readonly InventoryCategoryBase SENSO = new InventoryCategoryBase ( "senso" );
		public static readonly InventoryCategoryBase ENTITY_UPGRADE = new InventoryCategoryBase ( "entity_upgrade" );
		public static readonly InventoryCategoryBase UNITDATA = new InventoryCategoryBase ( "unit_data" );
		public static readonly InventoryCategoryBase UNITSKIN = new InventoryCategoryBase ( "unit_skin" );
		public static readonly InventoryCategoryBase UNITSENSODATA = new InventoryCategoryBase ( "unit_senso_data" );
		public static readonly InventoryCategoryBase UNITSENSOSKIN = new InventoryCategoryBase ( "unit_senso_skin" );
		public static readonly InventoryCategoryBase BUILDINGDATA = new InventoryCategoryBase ( "building_data" );
		public static readonly InventoryCategoryBase BUILDINGSKIN = new InventoryCategoryBase ( "building_skin" );
		public static readonly InventoryCategoryBase SUPERPOWERDATA = new InventoryCategoryBase ( "superpower_data" );
		/// <summary>
		/// The field name is spelled SUPOERPOWERSKIN, and the id is "superpower_skin". Any
		/// reference to this field must use the spelling as it stands.
		/// </summary>
		public static readonly InventoryCategoryBase SUPOERPOWERSKIN = new InventoryCategoryBase ( "superpower_skin" );
		public static readonly InventoryCategoryBase UNIT_DECK_COLLECTION = new InventoryCategoryBase ( "unit_deck_collection" );
		public static readonly InventoryCategoryBase CURRENCY_ACCELERATOR = new InventoryCategoryBase ( "currency_accelerator" );
		public static readonly InventoryCategoryBase CURRENCY_BOOSTER_ITEM = new InventoryCategoryBase ( "currency_booster_item" );
		public static readonly InventoryCategoryBase XP = new InventoryCategoryBase ( "xp" );
		public static readonly InventoryCategoryBase XP_BUILDING = new InventoryCategoryBase ( "xp_building" );
		public static readonly InventoryCategoryBase CURRENCY_BASE_MATCHTURN = new InventoryCategoryBase ( "currency_base_matchturn" );
		public static readonly InventoryCategoryBase CURRENCY_BOOST_BUYNOW_MATCHTURN = new InventoryCategoryBase ( "currency_boost_buynow_matchturn" );
		public static readonly InventoryCategoryBase CURRENCY_BOOST_BUYNOW_PRACTICEMATCH = new InventoryCategoryBase ( "currency_boost_buynow_practicematch" );
		public static readonly InventoryCategoryBase CURRENCY_BOOST_BUYNOW_SKIRMISHMATCH = new InventoryCategoryBase ( "currency_boost_buynow_skirmishmatch" );
		public static readonly InventoryCategoryBase CURRENCY_BOOST_BUYNOW_PVPMATCHEND = new InventoryCategoryBase ( "currency_boost_buynow_pvpmatchend" );
		public static readonly InventoryCategoryBase CURRENCY_SOFT = new InventoryCategoryBase ( "currency_soft" );
		public static readonly InventoryCategoryBase CURRENCY_HARD = new InventoryCategoryBase ( "currency_hard" );
		public static readonly InventoryCategoryBase PVP_CRED = new InventoryCategoryBase ( "pvp_cred" );
		public static readonly InventoryCategoryBase PVP_TIER = new InventoryCategoryBase ( "pvp_tier" );
		public static readonly InventoryCategoryBase LAST_KNOWN_PVP_TIER = new InventoryCategoryBase ( "last_known_pvp_tier" );
		public static readonly InventoryCategoryBase ACHIEVEMENTS = new InventoryCategoryBase ( "achievements" );
		public static readonly InventoryCategoryBase EVENTS = new InventoryCategoryBase ( "events" );
		public static readonly InventoryCategoryBase NEWS_ITEM = new InventoryCategoryBase ( "news_item" );
		public static readonly InventoryCategoryBase INBOX_ITEM = new InventoryCategoryBase ( "inbox_item" );
		public static readonly InventoryCategoryBase SUBSCRIPTION_IAP = new InventoryCategoryBase ( "subscription_iap" );
		public static readonly InventoryCategoryBase LOGIN_CALENDAR = new InventoryCategoryBase ( "login_calendar" );
		public static readonly InventoryCategoryBase QUEST_CYCLE_TIMERS = new InventoryCategoryBase ( "quest_cycle_timers" );
		/// <summary>
		/// The id is "missions_viewed" and has no puzzle prefix, unlike the field name.
		/// </summary>
		public static readonly InventoryCategoryBase PUZZLE_MISSIONS_VIEWED = new InventoryCategoryBase ( "missions_viewed" );
		public static readonly InventoryCategoryBase LOGIN_CALENDAR_REWARD_TIME = new InventoryCategoryBase ( "login_calendar_reward_time" );
		public static readonly InventoryCategoryBase GDPR_ACCEPTED = new InventoryCategoryBase ( "gdpr_accepted" );
		public static readonly InventoryCategoryBase LEADERBOARD = new InventoryCategoryBase ( "leaderboard" );
		/// <summary>
		/// The id is "photo_url", which is shorter than the field name.
		/// </summary>
		public static readonly InventoryCategoryBase PROFILE_PHOTO_URL = new InventoryCategoryBase ( "photo_url" );

		/// <summary>
		/// Builds a new list on each call, so callers may change it freely. The method copies every
		/// id from inventoryCategories in order, then removes the currency id. For example,
		/// categories [unit, currency-balance, xp] give [unit, xp]. List.Remove deletes only the
		/// first match, so a duplicated currency entry leaves one copy behind. If currency is
		/// absent, the list is returned unchanged.
		/// </summary>
		public static List<string> GetAllTagsExceptCurrency()
		{
			List<string> tags = new List<string>();
			
			foreach ( InventoryCategoryBase catBase in inventoryCategories )
			{
				tags.Add( catBase.id );
			}

			tags.Remove( CURRENCY.id );

			return tags;
		}
	}
}
