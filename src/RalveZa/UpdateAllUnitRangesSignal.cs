/*
 * Signal carrying a player state and a grid model.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class UpdateAllUnitRangesSignal : Signal<PlayerStateModel, GridModel>
    {
    }
}
