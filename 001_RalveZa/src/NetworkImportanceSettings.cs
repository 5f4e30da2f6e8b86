namespace RalveZa
{
    /// <summary>
    /// Per NetworkImportanceFlag: the request timeout and the connect timeout in seconds (the
    /// connect timeout grows from START to END as retries are used), and how many times a call
    /// is sent again after it fails.
    /// </summary>
    public static class NetworkImportanceSettings
    {
        public const int TIMEOUT_NONE = 30;
        public const int CONNECT_TIMEOUT_NONE_START = 10;
        public const int RESEND_NR_OF_TIMES_NONE = 0;

        public const int TIMEOUT_NORMAL = 30;
        public const int CONNECT_TIMEOUT_NORMAL_START = 5;
        public const int CONNECT_TIMEOUT_NORMAL_END = 15;
        public const int RESEND_NR_OF_TIMES_NORMAL = 3;

        public const int TIMEOUT_CRITICAL = 60;
        public const int CONNECT_TIMEOUT_CRITICAL_START = 5;
        public const int CONNECT_TIMEOUT_CRITICAL_END = 20;
        public const int RESEND_NR_OF_TIMES_CRITICAL = 5;
        /// <summary>
        /// Milliseconds before a critical call shows the progress bar.
        /// </summary>
        public const long SHOW_PROGRESSBAR_TIME_CRITICAL = 500;

        public const int TIMEOUT_SYNC_MATCH = 20;
        public const int CONNECT_TIMEOUT_SYNC_MATCH_START = 5;
        public const int RESEND_NR_OF_TIMES_SYNC_MATCH = 0;

        public const int TIMEOUT_PING = 10;
        public const int CONNECT_TIMEOUT_PING_START = 5;
        public const int RESEND_NR_OF_TIMES_PING = 0;
    }
}
