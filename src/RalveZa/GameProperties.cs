/*
 * Builds the game's settings and publishes them as static fields that the rest of the program
 * reads directly. The static constructor runs Load once. Load calls LoadData, which stacks up to
 * four key/value layers onto a fresh GamePropertiesVO through PropertiesUtil: defaults, player
 * prefs, optional overrides, then the debug-only user file. It also flattens the merged result
 * back into a dictionary. SetupProperties then copies values from both into the fields and pushes
 * some into Application, Logger, BattleCoreLogger and, through forwarding properties,
 * CoreProperties. Calling Load again reapplies the whole chain with new overrides, but the two
 * base URLs keep an earlier non-empty value.
 */
namespace RalveZa
{
    using System;
    using System.Collections.Generic;
    using CodeStage.AdvancedFPSCounter;
    using UnityEngine;

    /// <summary>
    /// Every member is static, so there is one process-wide copy of the settings. Readers always
    /// see whatever the most recent Load left in place. GamePropertiesUtil supplies the default,
    /// player-pref and user layers that LoadData merges here.
    /// </summary>
    public static class GameProperties
    {
        /// <summary>
        /// Settings load once, the first time any member of this class is touched. A failure is
        /// logged rather than rethrown, because an exception escaping a static constructor would
        /// make every later access to this class throw a TypeInitializationException.
        /// </summary>
        static GameProperties()
        {
            // If Load throws partway, the type still finishes initializing. Fields not yet reached
            // keep their C# defaults (null, 0 or false), and the forwarding properties keep
            // whatever CoreProperties already held.
            try
            {
                // Load can be called again later with overrides; the static constructor only
                // covers the first load.
                Load();
            }
            catch (Exception e)
            {
                // This goes through Logger, whose enabled flag and level filters may not yet have
                // been set by SetupProperties at this point.
                Logger.Error("FAILED TO LOAD GameProperties");
                // Unity's LogException writes the exception with its stack trace to the console,
                // separately from the Logger message above.
                Debug.LogException(e);
            }
        }

        #region Server
        /// <summary>
        /// Server connection settings. serverUrl and serverUrls are not assigned in this class.
        /// </summary>
        public static string serverProtocol;
        /// <summary>
        /// Player prefs can supply server.host. That beats the shipped default but loses to
        /// overrides and to the per-user file in debug builds.
        /// </summary>
        public static string serverHost;
        public static string serverUrl;
        public static List<string> serverUrls;
        public static int serverLoginVersion;
        public static string serverDNS;
        /// <summary>
        /// Holds one entry per comma-separated piece of the ports setting. A value with no comma
        /// gives a one-element array.
        /// </summary>
        public static string[] serverPorts;

        #endregion Server

        #region S3
        public static string s3Protocol;
        public static string s3Host;
        /// <summary>
        /// Filled from the flattened dictionary under the key s3.url rather than from a VO field.
        /// </summary>
        public static string s3Url;
        public static string s3Bucket;
        #endregion S3

        #region Platforms
        public static bool androidSplitBinary;
        /// <summary>
        /// Read by key from the flattened dictionary, like the iTunes store URL below.
        /// </summary>
        public static string androidGooglePlayStoreUrl;
        public static string iosItunesId;
        public static string iosItunesStoreUrl;
        #endregion Platforms

        #region Data
        /// <summary>
        /// dataBaseUrl and bundleBaseUrl keep a value set before loading; the other fields here are
        /// overwritten on every load.
        /// </summary>
        public static string gitBranch;
        /// <summary>
        /// Because Load fills it only while it is null or empty, a value assigned here persists
        /// across every later Load. Assigning it is itself a static field access, so the static
        /// constructor, and with it the first Load, runs before the assignment takes effect.
        /// </summary>
        public static string dataBaseUrl;
        public static string dataManifestUrl;
        public static Dictionary<string, string> dataVariations;
        public static string dataConfigUrl;
        /// <summary>
        /// Like serverHost, this can come from player prefs, under the key data.branch.
        /// </summary>
        public static string dataBranch;
        public static int dataEnvironmentVersion;
        public static bool dataUseLocal;
        public static bool dataForceReloadTriggers;
        /// <summary>
        /// Read from the flattened dictionary by the key data.serverdown.statusinfourl, not from a
        /// typed VO field.
        /// </summary>
        public static string dataServerDownStatusInfoUrl;
        public static string dataCheckServerStatusUrlFallback;
        #endregion Data

        #region Localization
        public static string localizationDefaultKey;
        #endregion Localization

        #region Login
        public static bool loginUsePlatformLogin;
        public static int loginShowAttemptsAfter;
        /// <summary>
        /// After a load this always holds at least one value. A non-empty string that parses fully
        /// gives its own numbers, while an empty or unparsable one gives the single value 1.
        /// </summary>
        public static List<int> loginDelayedLoginTime;
        #endregion Login

        #region BundleManager
        /// <summary>
        /// Follows the same keep-if-already-set rule as dataBaseUrl, with the same static
        /// constructor ordering on first assignment.
        /// </summary>
        public static string bundleBaseUrl;
        public static string bundleManifestUrl;
        public static Dictionary<string, string> bundleVariations;
        public static string bundleManifestResourcePath;
        public static bool bundleLocked;
        public static bool bundleLoadFromMainAssetInEditor;
        public static bool bundleAutoRefreshAssets;
        public static string bundleFallbackBranch;
        #endregion BundleManager

        #region Assets
        public static bool mapPreCalculateVertexLighting;
        #endregion Assets

        #region Logger
        /// <summary>
        /// Stored here only. SetupProperties passes it to no other component.
        /// </summary>
        public static int loggerCudlrMaxLines;
        #endregion Logger

        #region Support
        public static string supportHelpshiftFallbackUrl;
        public static string supportPrivacyPolicyUrl;
        public static string supportTermsOfServiceUrl;
        #endregion Support

        #region Message
        public static float messageDuration;
        #endregion Message

        #region MatchLoadingScreen
        /// <summary>
        /// Taken from the VO's matchLoadingScreen_matchmakingTimeout, which SetupProperties assigns
        /// inside its Battle block.
        /// </summary>
        public static float matchmakingTimeout;
        #endregion MatchLoadingScreen

        #region DailyQuest
        public static int dailyQuestLimit;
        #endregion DailyQuest

        #region Gacha
        public static int gachaSlotLimit;
        #endregion Gacha

        #region Superpower
        public static int superpowerMaxCount;
        #endregion Superpower

        #region Units
        public static int unitsMaxDeckSlots;
        #endregion Units

        #region Battle
        /// <summary>
        /// The unit class of the headquarters building.
        /// </summary>
        public const string CLASS_HQ_NAME = "HQ";
        /// <summary>
        /// Copied as is from the practice_mission_tag value.
        /// </summary>
        public static string practiceMissionTag;
        /// <summary>
        /// Decides whether the override values are copied into superpowerInitialValues. When it is
        /// false but override values exist, the list still gets three entries, all empty strings.
        /// </summary>
        public static bool superpowerUseOverrides;
        public static bool superpowerUseFunds;
        /// <summary>
        /// After a load it is either empty, when no override values are set, or holds exactly three
        /// strings, some possibly empty.
        /// </summary>
        public static List<string> superpowerInitialValues;
        #endregion Battle

        #region News
        public static int newsMinimumHoursBetweenItems;
        #endregion News

        #region TurnTransition
        public static float turntransitionDuration;
        #endregion TurnTransition

        #region Profile
        public static string profilePicturePath;
        public static string profileDefaultPicture;
        #endregion Profile

        #region Progression
        public static bool progressionUnlockAllTiers;
        #endregion Progression

        #region Connection
        /// <summary>
        /// The show and hide settings come in threshold/count pairs, each copied from its own VO
        /// field with no check that they agree.
        /// </summary>
        public static double connectionShowSlowConnectionThreshold;
        public static int connectionShowSlowConnection;
        public static double connectionHideSlowConnectionThreshold;
        public static int connectionHideSlowConnection;
        public static double connectionOfflineThreshold;
        /// <summary>
        /// Heartbeat frequency and error count are plain ints taken straight from the VO.
        /// </summary>
        public static int connectionHeartbeatFrequency;
        public static int connectionHeartbeatErrorsToStart;
        public static string connectionPingServerUrl;
        public static string connectionProxy;
        public static bool connectionSendAnalytics;
        #endregion Connection

        #region Analytics
        public static bool analyticsLoadEvents;
        public static bool analyticsButtons;
        public static bool analyticsTriggers;
        public static bool analyticsNetwork;
        public static bool analyticsSyncMode;
        public static bool analyticsMisc;

        /// <summary>
        /// Never empty after a load. It holds the parsed times, the prefix parsed before a bad
        /// piece, or a lone -1 when nothing parsed.
        /// </summary>
        public static List<int> analyticsDelayStateTimes;
        #endregion Analytics

        #region Notification
        public static float notificationGenericTime;
        public static float notificationMatchMakerTime;
        public static float notificationInMatchTime;
        public static bool notificationWaitOnResponse;
        #endregion Notification

        #region BattleNetwork
        public static float battleNetworkSendTime;
        public static int battleNetworkShowDisconnected;
        /// <summary>
        /// Copied as an int without any bounds check.
        /// </summary>
        public static int battleNetworkMaxConnections;
        public static string battleNetworkProxyHost;
        public static int battleNetworkProxyPort;
        public static int battleNetworkSwitchToProxy;
        /// <summary>
        /// Copied from the VO field of the same spelling, battleNetwork_retrySwithAfter.
        /// </summary>
        public static int battleNetworkRetrySwithAfter;
        public static float battleNetworkProxySendTime;
        public static int battleNetworkExitMatchOnDisconnected;
        /// <summary>
        /// Never 0 after a load, because SetupProperties turns a 0 into 45.
        /// </summary>
        public static int battleNetworkMatchLoadoutTimeout;
        public static bool battleNetworkSkipVisualCommands;
        public static bool battleNetworkSendDebugReport;
        public static bool battleNetworkUseUnityWebRequest;
        public static float battleNetworkSentTileModelTime;
        public static bool battleNetworkIgnoreTurnTimerForAI;
        public static bool battleNetworkUseTime;
        public static bool battleNetworkContinuesTime;
        #endregion BattleNetwork

        #region RewardedVideo
        /// <summary>
        /// Taken as a float with no clamping, so any range limit depends on the properties files.
        /// </summary>
        public static float rewardedVideoShowingProbability;
        public static int rewardedVideoMemoryMin;
        #endregion RewardedVideo

        #region Debug
        /// <summary>
        /// Stored only. Application.targetFrameRate is set from the normal frame rate, not from
        /// this value.
        /// </summary>
        public static int batterySaveFrameRate;
        public static bool debugSettingsMenu;
        public static bool battlesMenuInSettings;
        public static bool showFpsCounter;
        public static float debugInGameDebugMenuThreshold;
        /// <summary>
        /// The four fake latency values are copied from the VO's debug_ fields and are not applied
        /// anywhere in this class.
        /// </summary>
        public static float debugFakePreNetworkLatancy;
        public static float debugFakePostNetworkLatancy;
        public static float debugFakePreBattleNetworkLatancy;
        public static float debugFakePostBattleNetworkLatancy;
        #endregion Debug

        #region Counters
        /// <summary>
        /// These properties only forward to CoreProperties, so values set here are shared with it.
        /// </summary>
        public static int frameRate { get { return CoreProperties.frameRate; } set { CoreProperties.frameRate = value; } }
        /// <summary>
        /// Load writes false here outside debug builds, but the setter itself accepts any value
        /// assigned afterwards.
        /// </summary>
        public static bool debug { get { return CoreProperties.debug; } set { CoreProperties.debug = value; } }
        /// <summary>
        /// Load never writes this one, so a reload leaves the paused state unchanged.
        /// </summary>
        public static bool gamePaused { get { return CoreProperties.gamePaused; } set { CoreProperties.gamePaused = value; } }
        public static bool counterEnabled { get { return CoreProperties.counterEnabled; } set { CoreProperties.counterEnabled = value; } }
        /// <summary>
        /// Filled by casting a stored int to the counter library's enum, so an out-of-range number
        /// still becomes an enum value.
        /// </summary>
        public static OperationMode counterOperationMode { get { return CoreProperties.counterOperationMode; } set { CoreProperties.counterOperationMode = value; } }
        public static Labels.LabelAnchor counterFpsAnchor { get { return CoreProperties.counterFpsAnchor; } set { CoreProperties.counterFpsAnchor = value; } }
        public static bool counterFpsShowAverage { get { return CoreProperties.counterFpsShowAverage; } set { CoreProperties.counterFpsShowAverage = value; } }
        public static bool counterFpsShowMilliseconds { get { return CoreProperties.counterFpsShowMilliseconds; } set { CoreProperties.counterFpsShowMilliseconds = value; } }
        public static bool counterFpsShowMinMax { get { return CoreProperties.counterFpsShowMinMax; } set { CoreProperties.counterFpsShowMinMax = value; } }
        public static bool counterMemoryEnabled { get { return CoreProperties.counterMemoryEnabled; } set { CoreProperties.counterMemoryEnabled = value; } }
        public static Labels.LabelAnchor counterMemoryAnchor { get { return CoreProperties.counterMemoryAnchor; } set { CoreProperties.counterMemoryAnchor = value; } }
        public static bool counterMemoryPrecise { get { return CoreProperties.counterMemoryPrecise; } set { CoreProperties.counterMemoryPrecise = value; } }
        public static bool counterMemoryAllocated { get { return CoreProperties.counterMemoryAllocated; } set { CoreProperties.counterMemoryAllocated = value; } }
        public static bool counterMemoryMono { get { return CoreProperties.counterMemoryMono; } set { CoreProperties.counterMemoryMono = value; } }
        public static bool counterMemoryTotal { get { return CoreProperties.counterMemoryTotal; } set { CoreProperties.counterMemoryTotal = value; } }
        public static bool counterDeviceEnabled { get { return CoreProperties.counterDeviceEnabled; } set { CoreProperties.counterDeviceEnabled = value; } }
        public static Labels.LabelAnchor counterDeviceAnchor { get { return CoreProperties.counterDeviceAnchor; } set { CoreProperties.counterDeviceAnchor = value; } }
        public static bool counterDeviceCpu { get { return CoreProperties.counterDeviceCpu; } set { CoreProperties.counterDeviceCpu = value; } }
        public static bool counterDeviceGpu { get { return CoreProperties.counterDeviceGpu; } set { CoreProperties.counterDeviceGpu = value; } }
        public static bool counterDeviceRam { get { return CoreProperties.counterDeviceRam; } set { CoreProperties.counterDeviceRam = value; } }
        public static bool counterDeviceScreen { get { return CoreProperties.counterDeviceScreen; } set { CoreProperties.counterDeviceScreen = value; } }
        #endregion Counters

        #region Attack Effects
        /// <summary>
        /// Fed from the VO's visuals_attackEffectsDebugEnabled.
        /// </summary>
        public static bool attackEffectsDebugEnabled;
        #endregion Attack Effects

        #region Visuals
        /// <summary>
        /// The visuals threshold and softlock settings are copied without validation.
        /// </summary>
        public static float visualsCriticalDamageThreshold;
        public static bool visualsSoftlockCheck;
        public static float visualsSoftlockThreshold;
        #endregion Visuals

        #region Spark
        public static string sparkDefaultProfileId;
        public static string sparkAssetToLoad;
        /// <summary>
        /// Copied as a float straight from spark_timeSlice.
        /// </summary>
        public static float sparkTimeSlice;
        #endregion Spark

        #region Force
        public static bool forceUnits;
        public static bool forceFtue;
        public static string forceFtueLoadMisson;
        /// <summary>
        /// Still assigned on load, so it is kept despite being marked obsolete.
        /// </summary>
        [Obsolete("Playbacks are deprecated")]
        public static bool forceMatchPlayback;
        /// <summary>
        /// Kept as a string and copied as is, so an empty value stays empty.
        /// </summary>
        public static string forcePnpMapId;
        public static bool forcePnpNewMatch;
        public static bool forceAppUpdate;
        public static string forceLoadMission;
        public static bool forceSuperPowersOn;
        public static bool forceSuperPowersConsumeAtMatchStart;
        public static bool forceOneActionTurn;
        /// <summary>
        /// Copied straight from forced_session_token in the merged layers. In debug builds the
        /// per-user file can set it above every other layer.
        /// </summary>
        public static string forcedSessionToken;
        public static string forcedUserName;
        public static string forcedPvpOpponentId;
        /// <summary>
        /// Carries the obsolete attribute without the error flag, so the assignment in
        /// SetupProperties still compiles, with a warning.
        /// </summary>
        [Obsolete("forcedComponents is obsolete. Use of forced components is deprecated.")]
        public static string forcedComponents;
        #endregion Force

        #region Battle Process
        public static bool battleProcessDebug;
        public static string battleProcessHost;
        /// <summary>
        /// Unlike battleNetworkProxyPort, this port is kept as a string.
        /// </summary>
        public static string battleProcessPort;
        public static bool battleprocessForceStart;
        #endregion Battle Process

        #region Skip
        /// <summary>
        /// Each skip flag is a plain copy of the matching skip_ field in the VO, with no dependency
        /// between flags.
        /// </summary>
        public static bool skipIAP;
        public static bool skipIntroVideo;
        public static bool skipFtue;
        public static bool skipFtueIntro;
        public static bool skipTutorials;
        public static bool skipMissionPrerequisites;
        public static bool skipFeatureLocks;
        /// <summary>
        /// Copied like the other skip flags. No debug-build check is applied here, unlike the debug
        /// flag.
        /// </summary>
        public static bool skipForceUpdate;
        public static bool skipCudlr;
        public static bool skipNews;
        public static bool skipSkirmishPrerequisites;
        public static bool skipSyncResume;
        public static bool skipUpgradeTimers;
        public static bool skipEmotes;
        public static bool skipHqKillCam;
        public static bool skipLoadInToMatch;
        public static bool skipLeaderboards;
        public static bool skipLocation;
        public static bool skipCardUseLimit;
        public static bool skipOutlinesIfSimpleGfx;
        public static bool skipUIInputBusy;
        public static bool skipGDPR;
        #endregion Skip

        #region Audio
        /// <summary>
        /// The five music volumes are copied as floats without clamping.
        /// </summary>
        public static float audioMusicPrimaryVolumeUI;
        public static float audioMusicPrimaryVolumeNormal;
        public static float audioMusicPrimaryVolumeAttack;
        public static float audioMusicSecondaryVolumeNormal;
        public static float audioMusicSecondaryVolumeAttack;
        #endregion Audio

        /// <summary>
        /// Builds the settings by applying four layers in order onto one value object, each later
        /// layer overwriting keys set by earlier ones: shipped defaults, saved player choices, the
        /// optional overrides, then the per-user file in debug builds. The merged object is also
        /// flattened back into a key/value dictionary.
        /// </summary>
        public static void LoadData(out Dictionary<string, string> properties, out GamePropertiesVO gpVO, Dictionary<string, string> overrideProperties = null)
        {
            // One variable is reused for each layer in turn, and only the current layer is applied
            // at each step.
            Dictionary<string, string> dictionary;

            // A fresh VO is made on every call. Any member that no layer mentions therefore keeps
            // the VO's own initial value instead of carrying over from the previous load.
            gpVO = new GamePropertiesVO();

            // Load Default
            dictionary = GamePropertiesUtil.GetDefaultProperties();
            // Every layer is applied with the same 0 argument and the same name converter, so all
            // four behave alike. Flattening at the end uses the reverse converter.
            PropertiesUtil.DictionaryToObject(gpVO, dictionary, 0, PropertiesUtil.FileNameToObjectName);

            // Load PlayerPrefs
            dictionary = GamePropertiesUtil.GetPlayerPrefProperties();
            // This layer holds at most two keys, server.host and data.branch, and is empty when
            // neither pref exists.
            PropertiesUtil.DictionaryToObject(gpVO, dictionary, 0, PropertiesUtil.FileNameToObjectName);

            // Load Overrides
            if (overrideProperties != null)
            {
                // Overrides are applied after player prefs, so an override of server.host or
                // data.branch beats the saved pref.
                dictionary = overrideProperties;
                PropertiesUtil.DictionaryToObject(gpVO, dictionary, 0, PropertiesUtil.FileNameToObjectName);
            }

            // Load User
            dictionary = GamePropertiesUtil.GetUserProperties();
            // GetUserProperties returns null outside debug builds, so release builds skip this
            // layer.
            if (dictionary != null)
            {
                // Applied last, so in debug builds a key in the per-user file beats every other
                // layer, overrides included.
                PropertiesUtil.DictionaryToObject(gpVO, dictionary, 0, PropertiesUtil.FileNameToObjectName);
            }

            // Save
            properties = PropertiesUtil.ObjectToDictonary(gpVO, 0, PropertiesUtil.ObjectNameToFileName);
        }

        /// <summary>
        /// Call this to reload at runtime, optionally with override keys. Each call re-runs every
        /// layer, and the per-user file still outranks the overrides in debug builds.
        /// </summary>
        public static void Load(Dictionary<string, string> overrideProperties = null)
        {
            GamePropertiesVO gpVO;
            Dictionary<string, string> properties;
            LoadData(out properties, out gpVO, overrideProperties);
            // This runs only after LoadData returns. If LoadData throws, no static field from this
            // load is assigned.
            SetupProperties(properties, gpVO);
        }

        /// <summary>
        /// Copies the merged values into the static fields and pushes some straight into the
        /// engine, logger and counter library. Steps run in order, so an exception partway leaves
        /// earlier settings applied and later ones at their previous values.
        /// </summary>
        private static void SetupProperties(Dictionary<string, string> properties, GamePropertiesVO gpVO)
        {
            #region Application
            // The engine frame rate and the shared CoreProperties value are set together so both
            // agree.
            Application.targetFrameRate = gpVO.application_frameRate;
            frameRate = gpVO.application_frameRate;
            // Copied before the debug check below, independently of debug mode.
            batterySaveFrameRate = gpVO.application_batterySaveFrameRate;
            // Debug mode is forced off in non-debug builds, whatever any properties layer says.
            debug = Debug.isDebugBuild ? gpVO.application_debug : false;
            debugSettingsMenu = gpVO.application_debugSettingsMenu;
            battlesMenuInSettings = gpVO.application_battlesMenuInSettings;
            showFpsCounter = gpVO.application_showFpsCounter;
            // The debug menu threshold and fake latencies are copied even in release builds. Only
            // the debug flag itself is gated.
            debugInGameDebugMenuThreshold = gpVO.debug_inGameDebugMenuThreshold;
            debugFakePreNetworkLatancy = gpVO.debug_fakePreNetworkLatancy;
            debugFakePostNetworkLatancy = gpVO.debug_fakePostNetworkLatancy;
            debugFakePreBattleNetworkLatancy = gpVO.debug_fakePreBattleNetworkLatancy;
            debugFakePostBattleNetworkLatancy = gpVO.debug_fakePostBattleNetworkLatancy;
            #endregion Application

            #region Server
            // Protocol, host and DNS come straight from the VO, and host may have come from player
            // prefs.
            serverProtocol = gpVO.server_protocol;
            serverHost = gpVO.server_host;
            serverDNS = gpVO.server_dns;
            // Ports are stored comma separated, for example "80,8080" gives two entries. Split
            // keeps empty pieces, so "80," yields an empty last port.
            serverPorts = gpVO.server_ports.Split(',');
            // Runs after protocol, host, DNS and ports are assigned, since the server URLs are
            // built from them.
            NetworkUtil.SetupServerURLs();
            // The login settings are taken after the server URLs have been set up.
            serverLoginVersion = gpVO.server_login_version;
            loginUsePlatformLogin = gpVO.login_usePlatformLogin;
            loginShowAttemptsAfter = gpVO.login_showAttemptsAfter;
            // An empty or unparsable list falls back to a single delay of 1.
            loginDelayedLoginTime = StringToListInt(gpVO.login_delayedLoginTime, new[] { ',' }, new List<int> { 1 });
            #endregion Server

            #region S3
            // Protocol, host and bucket come from typed VO fields, while the URL below comes from
            // the dictionary.
            s3Protocol = gpVO.s3_protocol;
            s3Host = gpVO.s3_host;
            // These URLs are read by key from the merged dictionary rather than from a typed
            // field.
            s3Url = PropertiesUtil.GetKeyValue("s3.url", properties);
            s3Bucket = gpVO.s3_bucket;
            #endregion S3

            #region Platform
            androidSplitBinary = gpVO.platform_android_splitBinary;
            androidGooglePlayStoreUrl = PropertiesUtil.GetKeyValue("platform.android.googleplay.storeUrl", properties);
            iosItunesId = gpVO.platform_ios_itunes_id;
            iosItunesStoreUrl = PropertiesUtil.GetKeyValue("platform.ios.itunes.storeUrl", properties);
            #endregion Platforms

            #region Data
            // Taken from GitBranch.name, not from any properties layer, so overrides cannot change
            // it.
            gitBranch = GitBranch.name;
            // Keeps a base URL that was already set before this load, so a later reload does not
            // replace it. The properties value is used only while the field is still empty.
            if (string.IsNullOrEmpty(dataBaseUrl))
            {
                dataBaseUrl = gpVO.data_baseUrl;
            }
            // Player prefs, overrides or the user file can all supply data.branch, and the highest
            // layer wins.
            dataBranch = gpVO.data_branch;
            dataEnvironmentVersion = gpVO.data_environment_version;
            dataUseLocal = gpVO.data_useLocal;
            dataForceReloadTriggers = gpVO.data_forceReloadTriggers;
            // The key is spelled in lower case here and must match the key produced by flattening
            // the VO.
            dataServerDownStatusInfoUrl = PropertiesUtil.GetKeyValue("data.serverdown.statusinfourl", properties);
            dataCheckServerStatusUrlFallback = gpVO.data_checkServerStatusUrlFallback;
            #endregion Data

            #region Localization
            // Copied as is from localization_defaultKey.
            localizationDefaultKey = gpVO.localization_defaultKey;
            #endregion Localization

            #region Connection
            // The connection values are copied unchanged, with no check that the show and hide
            // thresholds are ordered.
            connectionShowSlowConnectionThreshold = gpVO.connection_showSlowConnectionThreshold;
            connectionShowSlowConnection = gpVO.connection_showSlowConnection;
            connectionHideSlowConnectionThreshold = gpVO.connection_hideSlowConnectionThreshold;
            connectionHideSlowConnection = gpVO.connection_hideSlowConnection;
            connectionOfflineThreshold = gpVO.connection_offlineThreshold;
            connectionHeartbeatFrequency = gpVO.connection_heartbeatFrequency;
            connectionHeartbeatErrorsToStart = gpVO.connection_heartbeatErrorsToStart;
            connectionPingServerUrl = gpVO.connection_pingServerUrl;
            connectionProxy = gpVO.connection_proxy;
            connectionSendAnalytics = gpVO.connection_sendAnalytics;
            #endregion Connection

            #region Analytics
            // The analytics flags are plain copies of the matching VO fields.
            analyticsButtons = gpVO.analytics_buttons;
            analyticsLoadEvents = gpVO.analytics_loadevents;
            analyticsNetwork = gpVO.analytics_network;
            analyticsTriggers = gpVO.analytics_triggers;
            analyticsSyncMode = gpVO.analytics_syncMode;
            analyticsMisc = gpVO.analytics_misc;
            // Each comma-separated piece must parse as an int. On the first bad piece the error is
            // logged and the list keeps only the values parsed before it.
            try
            {
                // A new list is made on every load, so a reload never appends to the previous one.
                // Creating it before the split also means a null source still leaves an empty list
                // for the check below.
                analyticsDelayStateTimes = new List<int>();
                // With "30,60" this gives two pieces. A trailing comma adds an empty piece, which
                // int.Parse rejects.
                string[] triggerStateTimes = gpVO.analytics_delayStateTimes.Split(',');
                foreach (string triggerTimeStr in triggerStateTimes)
                {
                    // For "30,x,60" the loop adds 30, throws on "x" and stops, leaving [30].
                    // int.Parse accepts surrounding spaces, so "30, 60" gives [30, 60].
                    analyticsDelayStateTimes.Add(int.Parse(triggerTimeStr));
                }
            }
            catch (Exception)
            {
                // This message goes through Logger, whose filters are still the ones from before
                // this load, since the Logger block runs further down.
                Logger.Error("Failed to parse analytics_delayStateTimes from game properties!");
            }

            // An empty or failed parse leaves a single -1 entry, so readers never see an empty
            // list. A null source string throws inside the try and also ends here.
            if (analyticsDelayStateTimes == null || analyticsDelayStateTimes.Count == 0)
            {
                analyticsDelayStateTimes = new List<int> { -1 };
            }
            #endregion Analytics

            #region Notification
            // The notification times are plain float copies.
            notificationGenericTime = gpVO.notification_genericTime;
            notificationMatchMakerTime = gpVO.notification_matchMakerTime;
            notificationInMatchTime = gpVO.notification_inMatchTime;
            notificationWaitOnResponse = gpVO.notification_waitOnResponse;
            #endregion Notification

            #region Battle Network
            // Send times are floats and counts are ints, all copied without range checks.
            battleNetworkSendTime = gpVO.battleNetwork_sendTime;
            battleNetworkShowDisconnected = gpVO.battleNetwork_showDisconnected;
            battleNetworkMaxConnections = gpVO.battleNetwork_maxConnections;
            battleNetworkProxyHost = gpVO.battleNetwork_proxyHost;
            battleNetworkProxyPort = gpVO.battleNetwork_proxyPort;
            battleNetworkSwitchToProxy = gpVO.battleNetwork_switchToProxy;
            battleNetworkRetrySwithAfter = gpVO.battleNetwork_retrySwithAfter;
            battleNetworkProxySendTime = gpVO.battleNetwork_proxySendTime;
            battleNetworkExitMatchOnDisconnected = gpVO.battleNetwork_exitMatchOnDisconnected;
            // A timeout of 0, which includes an unset value, is replaced by 45.
            battleNetworkMatchLoadoutTimeout = gpVO.battleNetwork_matchLoadoutTimeout == 0 ? 45 : gpVO.battleNetwork_matchLoadoutTimeout;
            battleNetworkSkipVisualCommands = gpVO.battleNetwork_skipVisualCommands;
            battleNetworkSendDebugReport = gpVO.battleNetwork_sendDebugReport;
            battleNetworkUseUnityWebRequest = gpVO.battleNetwork_useUnityWebRequest;
            battleNetworkSentTileModelTime = gpVO.battleNetwork_sentTileModelTime;
            battleNetworkIgnoreTurnTimerForAI = gpVO.battleNetwork_ignoreTurnTimerForAI;
            battleNetworkUseTime = gpVO.battleNetwork_useTime;
            battleNetworkContinuesTime = gpVO.battleNetwork_continuesTime;
            #endregion Battle Network

            #region RewardedVideo
            // Copied without clamping.
            rewardedVideoShowingProbability = gpVO.rewardedVideo_showingProbability;
            rewardedVideoMemoryMin = gpVO.rewardedVideo_memoryMin;
            #endregion RewardedVideo

            #region BundleManager
            // As with dataBaseUrl, a base URL set before this load is kept.
            if (string.IsNullOrEmpty(bundleBaseUrl))
            {
                bundleBaseUrl = gpVO.bundle_baseUrl;
            }
            // These bundle settings are overwritten on every load, unlike bundleBaseUrl above.
            bundleManifestResourcePath = gpVO.bundle_manifestResourcePath;
            bundleFallbackBranch = gpVO.bundle_fallbackBranch;
            bundleLocked = gpVO.bundle_locked;
            bundleLoadFromMainAssetInEditor = gpVO.bundle_loadFromMainAssetInEditor;
            bundleAutoRefreshAssets = gpVO.bundle_autoRefreshAssets;
            #endregion BundleManager

            #region Assets
            mapPreCalculateVertexLighting = gpVO.assets_mapPreCalculateVertexLighting;
            #endregion Assets

            #region Support
            // The support URLs come from typed VO fields rather than dictionary keys.
            supportHelpshiftFallbackUrl = gpVO.support_helpshiftFallbackUrl;
            supportPrivacyPolicyUrl = gpVO.support_privacyPolicyUrl;
            supportTermsOfServiceUrl = gpVO.support_termsOfServiceUrl;
            #endregion Support

            #region Logger
            // Logger is configured only at this point. Logger calls made earlier in this load,
            // such as the analytics parse error, run under Logger's previous state.
            Logger.enabled = gpVO.logger_enabled;
            // Filter, include and exclude levels are passed separately to Logger, in that order,
            // on every load.
            Logger.SetFilterLevels(gpVO.logger_filterLevels);
            Logger.SetIncludeLevels(gpVO.logger_includeLevels);
            Logger.SetExcludeLevels(gpVO.logger_excludeLevels);
            Logger.showDateTime = gpVO.logger_showDateTime;
            Logger.dateTimeFormat = gpVO.logger_dateTimeFormat;
            // The battle core logger gets its conduit here, each time settings are loaded.
            BattleCoreLogger.loggingConduit = new BattleCoreSwfLoggingConduit();
            // Stored for other code, and not passed to Logger here.
            loggerCudlrMaxLines = gpVO.logger_cudlrMaxLines;
            #endregion Logger

            #region Battle
            // These gameplay limits are copied as is, with no floor or cap applied.
            messageDuration = gpVO.message_duration;
            matchmakingTimeout = gpVO.matchLoadingScreen_matchmakingTimeout;
            dailyQuestLimit = gpVO.dailyquest_limit;
            gachaSlotLimit = gpVO.gachaslot_limit;
            superpowerMaxCount = gpVO.superpower_maxCount;
            unitsMaxDeckSlots = gpVO.deck_maxSlots;
            practiceMissionTag = gpVO.practice_mission_tag;
            superpowerUseOverrides = gpVO.superpower_useOverrides;
            // This is read before the override loop below but does not decide whether the list is
            // filled; only a non-empty overrideValues string does that.
            superpowerUseFunds = gpVO.superpower_useFunds;
            // Stays empty when no override values are given. Otherwise it always holds exactly
            // three entries.
            superpowerInitialValues = new List<string>();
            // A null or empty overrideValues leaves the list empty, whatever
            // superpowerUseOverrides says.
            if (!string.IsNullOrEmpty(gpVO.superpower_overrideValues))
            {
                // For "a,b" this gives two pieces. With overrides on, the list becomes "a", "b"
                // and an empty third entry, and any pieces past the third are ignored.
                string[] split = gpVO.superpower_overrideValues.Split(',');
                
                // always loop over 3/number of players in overrides
                for (int i = 0; i < 3; i++)
                {
                    // if there was no value given, just add the initial_values key up for them to find
                    string value = superpowerUseOverrides && i < split.Length ? split[i] : string.Empty;
                    // The value is added even when it is empty, which keeps the count at three.
                    superpowerInitialValues.Add(value);
                }
            }
            #endregion Battle

            #region News
            // The news spacing is copied as an int.
            newsMinimumHoursBetweenItems = gpVO.news_minimumHoursBetweenItems;
            #endregion News

            #region TurnTransition
            turntransitionDuration = gpVO.turntransition_duration;
            #endregion TurnTransition

            #region Profile
            profilePicturePath = gpVO.profile_picturePath;
            profileDefaultPicture = gpVO.profile_defaultPicture;
            #endregion Profile

            #region Progression
            // Copied from the VO's progression_unlock_all_tiers.
            progressionUnlockAllTiers = gpVO.progression_unlock_all_tiers;
            #endregion Progression

            #region Force
            // The force flags are copied in release builds too. Only the debug flag has a build
            // check here.
            forceUnits = gpVO.force_units;
            forceFtue = gpVO.force_ftue;
            forceFtueLoadMisson = gpVO.force_ftueLoadMission;
            // Assigning an obsolete member draws a compiler warning but still takes effect at
            // runtime.
            forceMatchPlayback = gpVO.force_matchPlayback;
            forcePnpMapId = gpVO.force_pnpMapId;
            forcePnpNewMatch = gpVO.force_pnpNewMatch;
            forceAppUpdate = gpVO.force_appUpdate;
            forceLoadMission = gpVO.force_loadMission;
            forceSuperPowersOn = gpVO.force_superPowersOn;
            forceSuperPowersConsumeAtMatchStart = gpVO.force_superPowersConsumeAtMatchStart;
            forceOneActionTurn = gpVO.force_oneActionTurn;
            // The forced session, user name and opponent fields are plain string copies and may be
            // null or empty.
            forcedSessionToken = gpVO.forced_session_token;
            forcedUserName = gpVO.forced_user_name;
            forcedPvpOpponentId = gpVO.forced_pvp_opponentId;
            forcedComponents = gpVO.forced_components;
            #endregion Force

            #region Skip
            // The skip block copies each flag independently, so their order does not matter.
            skipIAP = gpVO.skip_iap;
            skipFtue = gpVO.skip_ftue;
            skipFtueIntro = gpVO.skip_ftueIntro;
            skipIntroVideo = gpVO.skip_introVideo;
            skipTutorials = gpVO.skip_tutorials;
            skipMissionPrerequisites = gpVO.skip_missionPrerequisites;
            skipFeatureLocks = gpVO.skip_featureLocks;
            skipForceUpdate = gpVO.skip_forceUpdate;
            skipCudlr = gpVO.skip_cudlr;
            skipNews = gpVO.skip_news;
            skipSkirmishPrerequisites = gpVO.skip_skirmishPrerequisites;
            skipSyncResume = gpVO.skip_syncResume;
            skipUpgradeTimers = gpVO.skip_upgradeTimers;
            skipEmotes = gpVO.skip_emotes;
            skipHqKillCam = gpVO.skip_hqKillCam;
            skipLoadInToMatch = gpVO.skip_loadInToMatch;
            skipLeaderboards = gpVO.skip_leaderboards;
            skipLocation = gpVO.skip_location;
            skipCardUseLimit = gpVO.skip_cardUseLimit;
            skipOutlinesIfSimpleGfx = gpVO.skip_outlinesIfSimpleGfx;
            skipUIInputBusy = gpVO.skip_UIInputBusy;
            skipGDPR = gpVO.skip_gdpr;
            #endregion Skip

            #region Counters
            // Each counter assignment goes through a forwarding property, so the value is stored
            // in CoreProperties.
            counterEnabled = gpVO.counter_enabled;
            // Stored integers are cast straight to the counter library's enums; no range check is
            // done.
            counterOperationMode = (OperationMode)gpVO.counter_operationmode;
            // The anchor ints are cast to Labels.LabelAnchor the same way as the operation mode
            // above.
            counterFpsAnchor = (Labels.LabelAnchor)gpVO.counter_fps_anchor;
            counterFpsShowAverage = gpVO.counter_fps_average;
            counterFpsShowMilliseconds = gpVO.counter_fps_milliseconds;
            counterFpsShowMinMax = gpVO.counter_fps_minmax;
            counterMemoryEnabled = gpVO.counter_memory_enabled;
            counterMemoryAnchor = (Labels.LabelAnchor)gpVO.counter_memory_anchor;
            counterMemoryPrecise = gpVO.counter_memory_precise;
            counterMemoryAllocated = gpVO.counter_memory_allocated;
            counterMemoryMono = gpVO.counter_memory_mono;
            counterMemoryTotal = gpVO.counter_memory_total;
            counterDeviceEnabled = gpVO.counter_device_enabled;
            counterDeviceAnchor = (Labels.LabelAnchor)gpVO.counter_device_anchor;
            counterDeviceCpu = gpVO.counter_device_cpu;
            counterDeviceGpu = gpVO.counter_device_gpu;
            counterDeviceRam = gpVO.counter_device_ram;
            counterDeviceScreen = gpVO.counter_device_screen;
            #endregion Counters

            #region Attack Effects
            // The source field sits under the VO's visuals_ prefix even though the target field is
            // grouped on its own.
            attackEffectsDebugEnabled = gpVO.visuals_attackEffectsDebugEnabled;
            #endregion Attack Effects

            #region Visuals
            // The critical damage and softlock values are copied without checks.
            visualsCriticalDamageThreshold = gpVO.visuals_criticalDamageThreshold;
            visualsSoftlockCheck = gpVO.visuals_softlockCheck;
            visualsSoftlockThreshold = gpVO.visuals_softlockThreshold;
            #endregion Visuals

            #region Spark
            // The spark settings are plain copies from the VO.
            sparkDefaultProfileId = gpVO.spark_defaultProfileId;
            sparkAssetToLoad = gpVO.spark_assetToLoad;
            sparkTimeSlice = gpVO.spark_timeSlice;
            #endregion Spark

            #region Battle Process
            // The battle process settings keep their types from the VO: flags as bools, host and
            // port as strings.
            battleProcessDebug = gpVO.battleprocess_debug;
            battleProcessHost = gpVO.battleprocess_host;
            battleProcessPort = gpVO.battleprocess_port;
            battleprocessForceStart = gpVO.battleprocess_forceStart;
            #endregion Battle Process

            #region Audio
            // The audio block is last, so an exception earlier in SetupProperties leaves these at
            // their previous values.
            audioMusicPrimaryVolumeUI = gpVO.audio_musicPrimaryVolumeUI;
            audioMusicPrimaryVolumeNormal = gpVO.audio_musicPrimaryVolumeNormal;
            audioMusicPrimaryVolumeAttack = gpVO.audio_musicPrimaryVolumeAttack;
            audioMusicSecondaryVolumeNormal = gpVO.audio_musicSecondaryVolumeNormal;
            audioMusicSecondaryVolumeAttack = gpVO.audio_musicSecondaryVolumeAttack;
            #endregion Audio
        }

        /// <summary>
        /// Parses a delimited string of ints. Returns defaultList, which may be null, when the
        /// input is null or empty or when any piece fails to parse; a partial list is never
        /// returned. For example, "1,2,x" gives defaultList.
        /// </summary>
        private static List<int> StringToListInt(string strList, char[] delimiter, List<int> defaultList = null)
        {
            // The list is filled only inside the try, and it is returned only if every piece
            // parsed.
            var list = new List<int>();

            // For null or "" the caller's default list object itself is returned, with no copy
            // made.
            if (string.IsNullOrEmpty(strList))
            {
                return defaultList;
            }
            try
            {
                // Any of the given delimiter characters splits the string. "1,,2" gives an empty
                // middle piece, which makes int.Parse throw, so the result is the default.
                string[] split = strList.Split(delimiter);
                for (int i = 0; i < split.Length; ++i)
                {
                    // The first piece that fails to parse ends the loop through the exception.
                    list.Add(int.Parse(split[i]));
                }
                return list;
            }
            catch (Exception)
            {
                // This reports through Unity's Debug.LogError rather than Logger, so Logger's
                // filters do not apply to it.
                Debug.LogError("StringToListInt: Failed to parse!");
            }
            // Reached only after a parse failure, and returns the same default as the empty-input
            // case.
            return defaultList;
        }
    }
}
