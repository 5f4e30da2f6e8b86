using strange.extensions.mediation.impl;

namespace RalveZa
{
    /// <summary>
    /// The 3D card reveal of a gacha (the 2D one is GachaCardReveal2DView). UISceneContext binds it to GachaCardRevealMediator; nothing in the files says
    /// what it shows.
    /// </summary>
    public class GachaCardRevealView : View
    {
    }
}
