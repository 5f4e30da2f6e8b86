using strange.extensions.mediation.impl;

namespace RalveZa
{
    /// <summary>
    /// The customize menu. UISceneContext binds it to CustomizeMenuMediator; nothing in the files says
    /// what it shows.
    /// </summary>
    public class CustomizeMenuView : View
    {
    }
}
