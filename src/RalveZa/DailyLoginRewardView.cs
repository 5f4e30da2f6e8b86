using strange.extensions.mediation.impl;

namespace RalveZa
{
    /// <summary>
    /// The daily login rewards screen (its calendar is LoginCalendarView); a tap outside closes it.
    /// </summary>
    public class DailyLoginRewardView : View
    {
        public InputDetectable dismissInputDetectable;
    }
}
