/*
 * Carries a resync reason; BattleNetworkMessageService answers it by calling GotoResyncState.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class ForceResyncSignal : Signal<ReSyncRequestTypeEnum>
    {
    }
}
