namespace RalveZa
{
	/// <summary>
	/// Where BattleCoreLogger sends its output.
	/// </summary>
	public interface IBattleCoreLoggingConduit
	{
		void Error(object message);
		void Warn(object message);
		void Log(object message, BattleCoreLoggerType type);
	}
}
