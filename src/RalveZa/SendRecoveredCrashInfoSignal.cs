using strange.extensions.signal.impl;

namespace RalveZa
{
    /// <summary>
    /// Parameterless strange signal with an explicit empty constructor; listeners receive no
    /// arguments.
    /// </summary>
    public class SendRecoveredCrashInfoSignal : Signal
    {
        public SendRecoveredCrashInfoSignal()
        {
        }
    }
}
