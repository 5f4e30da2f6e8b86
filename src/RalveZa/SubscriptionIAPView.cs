using strange.extensions.mediation.impl;

namespace RalveZa
{
    /// <summary>
    /// The in-app subscription offer. UISceneContext binds it to SubscriptionIAPMediator; nothing in the files says
    /// what it shows.
    /// </summary>
    public class SubscriptionIAPView : View
    {
    }
}
