/*
 * A StrangeIoC signal whose listeners receive a player command together with its command result.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class ModelCommandCompleteSignal : Signal<IPlayerCommand, IPlayerCommandResult>
    {
    }
}
