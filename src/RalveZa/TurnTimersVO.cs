/*
 * Integer lists for the turn limit, countdown ring, countdown number and disconnect timers.
 */
#region

using System.Collections.Generic;

#endregion

namespace RalveZa
{
    public class TurnTimersVO
    {
        public List<int> limit;
        public List<int> countdown_ring;
        public List<int> countdown_number;
        public List<int> disconnect;
    }
}
