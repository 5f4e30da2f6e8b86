using strange.extensions.mediation.impl;

namespace RalveZa
{
    /// <summary>
    /// The button that opens the gacha screen.
    /// </summary>
    public class GachaButtonView : View
    {
        public BasicButtonView button;
    }
}
