using strange.extensions.signal.impl;

namespace RalveZa
{
    /// <summary>
    /// A StrangeIoC signal whose listeners receive a single bool value.
    /// </summary>
    public class VisualPlaybackCommandEndedSignal : Signal<bool>
    {
    }
}
