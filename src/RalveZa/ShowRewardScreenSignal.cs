/*
 * Declares a StrangeIoC signal that passes a string, a long and an ItemVO to its listeners.
 */
using strange.extensions.signal.impl;


namespace RalveZa
{
    public class ShowRewardScreenSignal : Signal<string, long, ItemVO>
    {

    }
}
