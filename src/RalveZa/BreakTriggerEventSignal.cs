/*
 * Strange signal that passes one string argument to each listener.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class BreakTriggerEventSignal : Signal<string>
    {
    }
}
