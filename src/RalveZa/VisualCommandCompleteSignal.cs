using strange.extensions.signal.impl;

namespace RalveZa
{

    /// <summary>
    /// A StrangeIoC signal whose listeners receive a single player command.
    /// </summary>
    public class VisualCommandCompleteSignal : Signal<IPlayerCommand>
    {

    }
}
