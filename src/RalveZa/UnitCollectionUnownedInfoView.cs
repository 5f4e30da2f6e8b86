using strange.extensions.mediation.impl;

namespace RalveZa
{
    /// <summary>
    /// The panel telling how to get a unit the player does not own yet.
    /// </summary>
    public class UnitCollectionUnownedInfoView : View
    {
        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
