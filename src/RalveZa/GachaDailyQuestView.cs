using strange.extensions.mediation.impl;

namespace RalveZa
{
    /// <summary>
    /// The gacha daily quest. UISceneContext binds it to GachaDailyQuestMediator; nothing in the files says
    /// what it shows.
    /// </summary>
    public class GachaDailyQuestView : View
    {
    }
}
