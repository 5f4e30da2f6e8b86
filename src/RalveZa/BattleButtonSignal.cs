/*
 * Declares two StrangeIoC signals with no payload, so listeners are only called when either one is
 * dispatched.
 */
using strange.extensions.signal.impl;

namespace RalveZa{
    public class BattleButtonSignal : Signal
    {
        public BattleButtonSignal()
        {
        }
    }
    
    public class QuickBattleCellSelected : Signal
    {
        public QuickBattleCellSelected()
        {
        }
    }
}
