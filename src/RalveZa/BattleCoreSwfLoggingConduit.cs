
/*
 * Forwards battle-core errors, warnings and log messages to Logger, prefixing every log type
 * except ASSERT with its bracketed name.
 */
namespace RalveZa {

  public class BattleCoreSwfLoggingConduit : IBattleCoreLoggingConduit {

    public void Error(object message) {
      Logger.Error(message);
    }

    public void Warn(object message) {
      Logger.Warn(message);
    }

    public void Log(object message, BattleCoreLoggerType type) {
      if (type == BattleCoreLoggerType.ASSERT) {
        Logger.Log(message);
      } else {
        Logger.Log("[" + type.ToString() + "]: " + message);
      }
    }
  }
}
