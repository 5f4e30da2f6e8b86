namespace RalveZa.Spark.Utils
{
    /// <summary>
    /// The AI's log; levels are LogLevel values passed as ints.
    /// </summary>
    public static class SparkLogger
    {
        /// <summary>
        /// Messages below this level are not written.
        /// </summary>
        public static int logLevel = (int)LogLevel.Info;

        public static void Log(string message, int level)
        {
            if (level >= logLevel)
            {
                Logger.Log("[Spark] " + message);
            }
        }

        public static void Warn(string message)
        {
            Logger.Warn("[Spark] " + message);
        }

        public static void Error(string message)
        {
            Logger.Error("[Spark] " + message);
        }
    }
}
