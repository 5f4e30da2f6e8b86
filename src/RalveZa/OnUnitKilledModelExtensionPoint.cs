/*
 * Signal carrying a killed unit, its command result and extension data.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class OnUnitKilledModelExtensionPoint : Signal<UnitModel, IPlayerCommandResult, PlayerCommandResultExtensionData>
    {
        
    }
}
