using strange.extensions.mediation.impl;

namespace RalveZa
{
    /// <summary>
    /// One state of a unit card (owned, unobtainable, newly acquired, in the shop): the card shows
    /// the view of its state and hands it its data.
    /// </summary>
    public class UnitCollectionRoadmapStateView : View
    {
        public UnitCollectionButtonData buttonData { get; private set; }

        public virtual void UpdateValues(UnitCollectionButtonData data)
        {
            buttonData = data;
        }
    }
}
