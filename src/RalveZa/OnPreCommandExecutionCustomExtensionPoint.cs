/*
 * Signal carrying the pending command list, whose entries listeners may replace in place.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class OnPreCommandExecutionCustomExtensionPoint : Signal<List<IPlayerCommand>>
    {
        
    }
}
