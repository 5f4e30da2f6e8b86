using strange.extensions.mediation.impl;

namespace RalveZa
{
    /// <summary>
    /// The state of the home screen's battle button. UISceneContext binds it to BattleButtonStateMediator; nothing in the files says
    /// what it shows.
    /// </summary>
    public class BattleButtonStateView : View
    {
    }
}
