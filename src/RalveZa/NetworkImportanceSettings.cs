namespace RalveZa
{
    /// <summary>
    /// Timeouts (seconds) and resends of a network call, by its importance (NetworkCall). The
    /// connect timeout of a call that resends lengthens from START to END once two resends are
    /// used.
    /// </summary>
    public static class NetworkImportanceSettings
    {
        public const int TIMEOUT_NONE = 30;
        public const int CONNECT_TIMEOUT_NONE_START = 10;
        public const int RESEND_NR_OF_TIMES_NONE = 0;

        public const int TIMEOUT_NORMAL = 30;
        public const int CONNECT_TIMEOUT_NORMAL_START = 10;
        public const int CONNECT_TIMEOUT_NORMAL_END = 20;
        public const int RESEND_NR_OF_TIMES_NORMAL = 3;

        public const int TIMEOUT_CRITICAL = 60;
        public const int CONNECT_TIMEOUT_CRITICAL_START = 10;
        public const int CONNECT_TIMEOUT_CRITICAL_END = 30;
        public const int RESEND_NR_OF_TIMES_CRITICAL = 5;
        /// <summary>
        /// Milliseconds before a critical call shows its progress bar.
        /// </summary>
        public const long SHOW_PROGRESSBAR_TIME_CRITICAL = 2000;

        public const int TIMEOUT_SYNC_MATCH = 10;
        public const int CONNECT_TIMEOUT_SYNC_MATCH_START = 5;
        public const int RESEND_NR_OF_TIMES_SYNC_MATCH = 1;

        public const int TIMEOUT_PING = 5;
        public const int CONNECT_TIMEOUT_PING_START = 5;
        public const int RESEND_NR_OF_TIMES_PING = 0;
    }
}
