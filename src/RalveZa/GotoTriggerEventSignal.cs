/*
 * Strange signal that carries two string arguments, in order, to its listeners.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class GotoTriggerEventSignal : Signal<string, string>
    {
    }
}
