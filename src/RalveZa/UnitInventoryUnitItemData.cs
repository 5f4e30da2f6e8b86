namespace RalveZa
{
    /// <summary>
    /// A unit as the inventory sees it, with the upgrade that takes it to its next level.
    /// </summary>
    public class UnitInventoryUnitItemData : UnitInventoryItemData
    {
        public UpgradeVO upgradeVO;
    }
}
