namespace RalveZa
{
    /// <summary>
    /// The state of a unit card on sale in the shop; buyPresentable plays the unboxing once bought.
    /// </summary>
    public class UnitCollectionShopInfoView : UnitCollectionRoadmapStateView
    {
        public BasePresentableView buyPresentable;
    }
}
