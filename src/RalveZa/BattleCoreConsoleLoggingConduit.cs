/*
 * Console sink for battle-core logging: errors and warnings print the raw message, while Log puts
 * the logger type in brackets before it unless the type is Unknown.
 */
namespace RalveZa {
  public class BattleCoreConsoleLoggingConduit : IBattleCoreLoggingConduit {
    public void Error(object message) {
      System.Console.WriteLine(message);
    }

    public void Warn(object message) {
      System.Console.WriteLine(message);
    }

    public void Log(object message, BattleCoreLoggerType type) {
			if (type != BattleCoreLoggerType.Unknown) {
				System.Console.WriteLine("[" + type.ToString() + "]: " + message);
			} else {
				System.Console.WriteLine(message);
			}
    }
  }
}
