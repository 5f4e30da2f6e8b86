using strange.extensions.mediation.impl;

namespace RalveZa
{
    /// <summary>
    /// The first-time intro screen; its button starts the next tutorial mission.
    /// </summary>
    public class FtueIntroView : View
    {
        public BasicButtonView startButton;
    }
}
