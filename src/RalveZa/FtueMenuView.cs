using strange.extensions.mediation.impl;

namespace RalveZa
{
    /// <summary>
    /// The menu entry that takes the player back to the tutorial.
    /// </summary>
    public class FtueMenuView : View
    {
        public BasicButtonView button;
    }
}
