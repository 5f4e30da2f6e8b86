/*
 * Parameterless signal BattleNetworkMessageService dispatches after game over or lost battle
 * connection.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class BattleProcessAtGameOVerStateSignals : Signal
    {
    }
}
