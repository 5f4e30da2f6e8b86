/*
 * Holds a flat set of public, mutable settings, grouped by name prefix such as application,
 * server, data, bundle, logger, connection, battleNetwork, force, skip, counter and audio. It has
 * no methods, properties or checks of its own. Every field is read and written directly, so the
 * code that fills an instance and the code that reads it share one object, with no copying or
 * locking. Fields without initializers start at the C# defaults: null for strings, false for bools
 * and zero for numbers. Nothing here enforces ranges, formats or relations between fields.
 */
namespace RalveZa {
    public class GamePropertiesVO
    {
        /// <summary>
        /// A null string here, or in any other string field of this class, is just an unset value,
        /// because the class supplies no fallback text.
        /// </summary>
        public string application_bundleIdentifier;
        /// <summary>
        /// Both frame-rate fields start at 0 unless assigned, and the class gives zero no special
        /// meaning.
        /// </summary>
        public int application_frameRate;
        public int application_batterySaveFrameRate;
        public bool application_debug;
        public bool application_debugSettingsMenu;
        public bool application_battlesMenuInSettings;
        public bool application_showFpsCounter;

        /// <summary>
        /// These debug floats start at 0f, and negative or very large values are stored unchanged
        /// because there is no clamping.
        /// </summary>
        public float debug_inGameDebugMenuThreshold;
        public float debug_fakePreNetworkLatancy;
        public float debug_fakePostNetworkLatancy;
        public float debug_fakePreBattleNetworkLatancy;
        public float debug_fakePostBattleNetworkLatancy;

        public bool platform_android_splitBinary;
        public string platform_android_googleplay_storeUrl;
        public string platform_ios_itunes_id;
        public string platform_ios_itunes_storeUrl;

        public string server_protocol;
        public string server_host;
        public string server_dns;
        /// <summary>
        /// The ports are held as one string, so splitting it or turning it into port numbers
        /// happens outside this class, and a null or empty value passes through unchanged.
        /// </summary>
        public string server_ports;
        public int server_login_version;

        public string s3_protocol;
        public string s3_host;
        public string s3_url;
        public string s3_bucket;
        public string s3_bucket_bundles;

        public string data_baseUrl;
        public string data_branch;
        public int data_environment_version;
        public bool data_useLocal;
        public bool data_forceReloadTriggers;
        public string data_serverdown_statusinfourl;
        public string data_checkServerStatusUrlFallback;
        public string localization_defaultKey;

        public string bundle_baseUrl;
        public string bundle_manifestResourcePath;
        public bool bundle_locked;
        public bool bundle_loadFromMainAssetInEditor;
        public bool bundle_autoRefreshAssets;
        public string bundle_fallbackBranch;

        public bool assets_mapPreCalculateVertexLighting;

        public string support_helpshiftFallbackUrl;
        public string support_privacyPolicyUrl;
        public string support_termsOfServiceUrl;

        public bool logger_enabled;
        /// <summary>
        /// The filter, include and exclude levels are free strings that are neither parsed nor
        /// compared with each other here, so overlapping include and exclude values are kept as
        /// given.
        /// </summary>
        public string logger_filterLevels;
        public string logger_includeLevels;
        public string logger_excludeLevels;
        public bool logger_showDateTime;
        public string logger_dateTimeFormat;
        public int logger_cudlrMaxLines;

        public float message_duration;

        public float matchLoadingScreen_matchmakingTimeout;

        public int dailyquest_limit;
        public int gachaslot_limit;
        public int superpower_maxCount;
        public int deck_maxSlots;
        public string practice_mission_tag;
        public bool superpower_useOverrides;
        public bool superpower_useFunds;
        public string superpower_overrideValues;

        public int news_minimumHoursBetweenItems;

        public float turntransition_duration;
		public string profile_picturePath;
		public string profile_defaultPicture;
        public bool progression_unlock_all_tiers;

        public bool login_usePlatformLogin;
        public int login_showAttemptsAfter;
        /// <summary>
        /// This delay is held as a string rather than a number, so readers must convert it
        /// themselves.
        /// </summary>
        public string login_delayedLoginTime;

        /// <summary>
        /// Each show/hide pair combines a double threshold with an int field, and nothing requires
        /// the hide threshold to sit below or above the show threshold.
        /// </summary>
        public double connection_showSlowConnectionThreshold;
		public int connection_showSlowConnection;
        public double connection_hideSlowConnectionThreshold;
		public int connection_hideSlowConnection;
		public double connection_offlineThreshold;
		public int connection_heartbeatFrequency;
		public int connection_heartbeatErrorsToStart;
		public int connection_pingFrequency;
		public string connection_pingServerUrl;
		public string connection_proxy;
        public bool connection_sendAnalytics;

        public bool analytics_loadevents;
		public bool analytics_buttons;
		public bool analytics_triggers;
		public bool analytics_network;
		public bool analytics_syncMode;
		public bool analytics_misc;
		public string analytics_delayStateTimes;

        public float notification_genericTime;
        public float notification_matchMakerTime;
        public float notification_inMatchTime;
        public bool notification_waitOnResponse;

		/// <summary>
		/// This group mixes float times, int counts and bools. Several flag-like fields, such as
		/// showDisconnected, switchToProxy and exitMatchOnDisconnected, are ints, so they start at
		/// 0, and this class gives no meaning to other values.
		/// </summary>
		public float battleNetwork_sendTime;
		public int battleNetwork_showDisconnected;
		public int battleNetwork_maxConnections;
		public string battleNetwork_proxyHost;
		/// <summary>
		/// The proxy port is an int, while battleprocess_port below is a string, so the two port
		/// settings are converted differently by whatever reads them.
		/// </summary>
		public int battleNetwork_proxyPort;
		public int battleNetwork_switchToProxy;
		public int battleNetwork_retrySwithAfter;
		public float battleNetwork_proxySendTime;
		public int battleNetwork_exitMatchOnDisconnected;
		public int battleNetwork_matchLoadoutTimeout;
		public bool battleNetwork_skipVisualCommands;
		public bool battleNetwork_sendDebugReport;
		public bool battleNetwork_useUnityWebRequest;
        public float battleNetwork_sentTileModelTime;
        public bool battleNetwork_ignoreTurnTimerForAI;
        public bool battleNetwork_useTime;
        public bool battleNetwork_continuesTime;

		/// <summary>
		/// The probability is a plain float with no range check, so values below 0 or above 1 are
		/// stored as is.
		/// </summary>
		public float rewardedVideo_showingProbability;
		public int rewardedVideo_memoryMin;

		/// <summary>
		/// All force_ and forced_ fields start at false or null unless assigned.
		/// </summary>
		public bool	force_units;
        public bool force_ftue;
        public string force_ftueLoadMission;
        public bool force_matchPlayback;
		public string force_pnpMapId;
        public bool force_pnpNewMatch;
        public bool force_appUpdate;
		public string force_loadMission;
        public bool force_superPowersOn;
		public bool force_superPowersConsumeAtMatchStart;
		public bool force_oneActionTurn;
		public string forced_session_token;
		public string forced_user_name;
		public string forced_pvp_opponentId;
        public string forced_components;

        /// <summary>
        /// Every skip_ flag is a bool that starts at false.
        /// </summary>
        public bool skip_iap;
        public bool skip_introVideo;
        public bool skip_ftue;
        public bool skip_ftueIntro;
        public bool skip_tutorials;
        public bool skip_missionPrerequisites;
        public bool skip_featureLocks;
        public bool skip_forceUpdate;
        public bool skip_cudlr;
        public bool skip_news;
        public bool skip_skirmishPrerequisites;
        public bool skip_syncResume;
        public bool skip_upgradeTimers;
        public bool skip_emotes;
        public bool skip_hqKillCam;
        public bool skip_loadInToMatch;
        public bool skip_leaderboards;
        public bool skip_location;
        public bool skip_cardUseLimit;
		public bool skip_outlinesIfSimpleGfx;
        public bool skip_UIInputBusy;
        public bool skip_gdpr;

        public bool counter_enabled;
        public int counter_operationmode;
        /// <summary>
        /// The explicit 0 equals the default int value, so it changes nothing. The memory and
        /// device anchors at 182 and 188 rely on the same implicit 0.
        /// </summary>
        public int counter_fps_anchor = 0;
        public bool counter_fps_average;
        public bool counter_fps_milliseconds;
		public bool counter_fps_minmax;
		public bool counter_memory_enabled;
		public int counter_memory_anchor;
		public bool counter_memory_precise;
		public bool counter_memory_allocated;
		public bool counter_memory_mono;
		public bool counter_memory_total;
		public bool counter_device_enabled;
		public int counter_device_anchor;
		public bool counter_device_cpu;
		public bool counter_device_gpu;
		public bool counter_device_ram;
		public bool counter_device_screen;

        public bool visuals_attackEffectsDebugEnabled;
        public float visuals_criticalDamageThreshold;
        public bool visuals_softlockCheck;
        public float visuals_softlockThreshold;

        public string spark_defaultProfileId;
        public string spark_assetToLoad;
        public float spark_timeSlice;

        /// <summary>
        /// The explicit false matches the bool default, so this field starts the same way as
        /// battleprocess_forceStart.
        /// </summary>
        public bool  battleprocess_debug = false;
		public string battleprocess_host;
		/// <summary>
		/// The port is a string, so parsing it into a number, and handling a null or non-numeric
		/// value, happens outside this class.
		/// </summary>
		public string battleprocess_port;
		public bool  battleprocess_forceStart;

		/// <summary>
		/// These explicit 0f initializers equal the float default, so all five music volumes start
		/// at 0 until assigned.
		/// </summary>
		public float audio_musicPrimaryVolumeUI = 0f;
		public float audio_musicPrimaryVolumeNormal = 0f;
		public float audio_musicPrimaryVolumeAttack = 0f;
		public float audio_musicSecondaryVolumeNormal = 0f;
		public float audio_musicSecondaryVolumeAttack = 0f;
    }
}
