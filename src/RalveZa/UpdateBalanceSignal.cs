/*
 * Strange signal that passes an ItemVO list and a bool to listeners.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class UpdateBalanceSignal : Signal<List<ItemVO>, bool>
    {
    }
}
