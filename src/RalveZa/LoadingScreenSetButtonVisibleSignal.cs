/*
 * Strange signal that passes two bool flags, in order, to its listeners.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class LoadingScreenSetButtonVisibleSignal : Signal<bool, bool>
    {
    }
}
