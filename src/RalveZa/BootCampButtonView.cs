using strange.extensions.mediation.impl;

namespace RalveZa
{
    /// <summary>
    /// The boot camp (training) button. UISceneContext binds it to BootCampButtonMediator; nothing in the files says
    /// what it shows.
    /// </summary>
    public class BootCampButtonView : View
    {
    }
}
