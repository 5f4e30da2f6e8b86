using strange.extensions.mediation.impl;

namespace RalveZa
{
    /// <summary>
    /// The quest checklist. UISceneContext binds it to ChecklistQuestMediator; nothing in the files says
    /// what it shows.
    /// </summary>
    public class ChecklistQuestView : View
    {
    }
}
