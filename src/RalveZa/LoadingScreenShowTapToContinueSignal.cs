using strange.extensions.signal.impl;

namespace RalveZa
{
    /// <summary>
    /// Parameterless strange signal; Dispatch() calls its listeners with no arguments.
    /// </summary>
    public class LoadingScreenShowTapToContinueSignal : Signal
    {
    }
}
