/*
 * Strange signal that passes one string argument to its listeners.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class StopTriggerEventSignal : Signal<string>
    {
    }
}
