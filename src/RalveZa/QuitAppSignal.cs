/*
 * Strange signal that passes a string, then a bool, to its listeners.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class QuitAppSignal : Signal<string, bool>
    {
        
    }
}
