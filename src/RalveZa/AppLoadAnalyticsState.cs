namespace RalveZa
{
    /// <summary>
    /// The steps of the app's start, in the order they happen; each is sent as an analytics
    /// record when it is reached.
    /// </summary>
    public enum AppLoadAnalyticsState
    {
        LOAD_LOGO,
        INTRO_VIDEO_INIT,
        INTRO_VIDEO_COMPLETE,
        OBB_INIT,
        OBB_COMPLETE,
        SERVER_MANIFESTS_INIT,
        SERVER_MANIFESTS_COMPLETE,
        SERVER_MANIFESTS_FAIL,
        SERVER_MANIFESTS_CONNECTION_ERROR,
        DATA_MANIFEST_INIT,
        DATA_MANIFEST_COMPLETE,
        DATA_DOWNLOAD_INIT,
        DATA_DOWNLOAD_COMPLETE,
        BUNDLES_MANIFEST_INIT,
        BUNDLES_MANIFEST_COMPLETE,
        BUNDLES_DOWNLOAD_INIT,
        BUNDLES_DOWNLOAD_COMPLETE,
        BUNDLES_DOWNLOAD_COMPLETE_LOAD,
        AUTH_INIT,
        AUTH_COMPLETE,
        AUTH_FAIL,
        LOAD_USER_DATA_INIT,
        LOAD_USER_DATA_COMLETE,
        LOAD_USER_DATA_FAIL,
        POST_LOGIN_COMMAND_COMPLETE,
        LOAD_UI_SCENE_INIT,
        LOAD_UI_SCENE_COMPLETE,
        INITIAL_SCREEN_HQ,
        INITIAL_SCREEN_FTUE,
        INITIAL_FTUE_LOAD_MISSION,
        INITIAL_MATCH_TO_LOAD,
    }
}
