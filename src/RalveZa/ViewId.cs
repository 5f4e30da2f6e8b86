/*
 * Gives each view an explicit, serializable integer id. The numbers have gaps, with 17, 20 to 22,
 * 27, 29 and others unused. FTUE_GARAGE (26) comes before ACHIEVEMENTS (25) in source order, so
 * numbering does not follow declaration order.
 */
using System;

namespace RalveZa
{
	/// <summary>
	/// Values are set explicitly, so a new view needs an unused number; changing or reusing one
	/// would make serialized data point at a different view.
	/// </summary>
	[Serializable]
		
	public enum ViewId
	{
		INVALID							= 0,
		ROOT							= 1,
		LOADING							= 2,
		RESULTS							= 3,
		MAINVIEW						= 4,
		MATCH_LOADOUT					= 5,
		DECK_COLLECTION_MANAGEMENT		= 6,
		BATTLESMENU						= 7,
		CEOGARAGE						= 8,
		MATCHHUD						= 9,
		HEADQUARTERS					= 10,
		CONTAINER_TOP					= 11,
		CONTAINER_CONTENT				= 12,
		SHOP							= 13,
		MESSAGES						= 14,
		BATTLE_TYPE						= 15,
		BATTLE_CREATION					= 16,
		CEOSELECTION					= 18,
		LEVEL_UP						= 19,
		FTUE							= 23,
		FTUE_INTRO						= 24,
		FTUE_GARAGE						= 26,
		ACHIEVEMENTS					= 25,
		UNIT_INVENTORY					= 28,
		GAME_SETTINGS					= 30,
		INFO_BAR						= 31,
		REWARDS							= 37,
		DAILY_QUEST						= 42,
		LEADERBOARD						= 44,
		CREATE_USER_NAME				= 49,
		DAILY_LOGIN_REWARDS				= 50,
		MESSAGE_PORTAL					= 53,
		MATCH_UNLOAD					= 60,
		CONTEXTUAL_DIALOG				= 61,
		CAMPAIGN_WORLD_MAP				= 62,
		CAMPAIGN_SECTOR_MAP				= 63,
		GACHA_OPEN						= 64,
		UNIT_CUSTOMIZATION				= 65,
		SUPER_POWERS_SETUP				= 66,
		MATCHMAKER						= 67,
		SUPER_POWERS_SHOP				= 68,
		MATCH_START						= 69,
		CUSTOMIZE						= 70,
		GACHA_CARD_REVEAL				= 71,
		REWARD_RECEIVE                  = 72,
		CONFIRM_DIALOG                  = 73,
		PROGRESSION                     = 74,
		PRACTICE_BATTLE                 = 75,
        PUZZLE_BATTLE                   = 76
    }
}
