using strange.extensions.mediation.impl;

namespace RalveZa
{
    /// <summary>
    /// The button that opens the daily login rewards.
    /// </summary>
    public class DailyLoginRewardButtonView : View
    {
        public BasicButtonView button;
    }
}
