using strange.extensions.signal.impl;

namespace RalveZa
{
    /// <summary>
    /// The game came back to the foreground (PauseDetectionService).
    /// </summary>
    public class GameOpenedSignal : Signal
    {
    }
}
