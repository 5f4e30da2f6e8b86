/*
 * Static front for battle-core logging that forwards every call to a replaceable conduit. The
 * conduit starts as the console one; assign loggingConduit to send output elsewhere.
 */
namespace RalveZa {
	public static class BattleCoreLogger {
		public static IBattleCoreLoggingConduit loggingConduit = new BattleCoreConsoleLoggingConduit();

		public static void Error(object message) {
			loggingConduit.Error(message);
		}

		public static void Warn(object message) {
			loggingConduit.Warn(message);
		}

		public static void Log(object message, BattleCoreLoggerType type = BattleCoreLoggerType.Unknown) {
			loggingConduit.Log(message, type);
		}
	}
}
