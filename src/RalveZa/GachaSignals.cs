/*
 * Declares two StrangeIoC signals with no payload; each only notifies its listeners when
 * dispatched.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{

    public class OnGachaRewardsSignal : Signal
    {
        public OnGachaRewardsSignal()
        {

        }
    }

    public class OnGachaUnlockedSignal : Signal
    {
        public OnGachaUnlockedSignal()
        {

        }
    }
}
