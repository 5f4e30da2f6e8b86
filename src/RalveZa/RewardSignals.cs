/*
 * Declares StrangeIoC signals for rewards and the RewardData payload, which groups three ItemVO
 * lists passed through as given. One signal takes a bool and another carries nothing.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class RewardData
    {
        public List<ItemVO> added;
        public List<ItemVO> updated;
        public List<ItemVO> balance_update;

        public RewardData(List<ItemVO> added, List<ItemVO> updated, List<ItemVO> balance_update)
        {
            this.added = added;
            this.updated = updated;
            this.balance_update = balance_update;
        }
    }
    public class RewardReceiveSignal : Signal<RewardData>
    {

    }

    public class RewardReceivedEnabledSignal : Signal<bool>
    {

    }

    public class RewardWindowDismissedSignal : Signal
    {

    }
}
