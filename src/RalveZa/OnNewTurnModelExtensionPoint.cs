/*
 * Signal carrying a new turn's StartNewTurnPlayerCommandResult to extension listeners.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class OnNewTurnModelExtensionPoint : Signal<StartNewTurnPlayerCommandResult>
    {
    }
}
