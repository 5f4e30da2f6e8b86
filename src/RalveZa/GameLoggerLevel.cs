namespace RalveZa
{
    /// <summary>
    /// The game's log levels, passed to Logger.Log. The numbers are what the logger's filter,
    /// include and exclude lists name, grouped by hundreds per area.
    /// </summary>
    public enum GameLoggerLevel
    {
        STATE_MACHINE = 20,
        LOADING = 21,
        INPUT = 22,
        COMMANDS = 23,

        UI = 100,
        UI_LAYERING = 101,
        CAMERA = 102,
        CAMPAIGN_MAP = 103,

        AUDIO = 200,
        AUDIO_EXTRA = 201,

        NETWORK_CALL = 300,
        NETWORK_CALL_STATS = 301,
        WWW_WRAPPER = 302,
        AUTHENTICATION = 303,
        PUSH_NOTIFICATIONS = 304,
        BATTLE_NETWORK_CALL = 305,

        DATA_PROVIDER = 400,
        BUNDLES = 401,

        PURCHASE = 500,
        FEATURE_UNLOCK = 501,
        UNIT_UPGRADES = 502,
        UNIT_INVENTORY = 503,

        BATTLE_FLOW = 600,
        MATCH_SYNC = 601,
        MATCH_MAKER = 602,
        MATCH_SCENE_LOADER = 603,
        PLAYER_COMMAND = 604,
    }
}
