using strange.extensions.mediation.impl;

namespace RalveZa
{
    /// <summary>
    /// The practice battle screen (ViewId.PRACTICE_BATTLE). UISceneContext binds it to PracticeMatchMediator; nothing in the files says
    /// what it shows.
    /// </summary>
    public class PracticeMatchView : View
    {
    }
}
