namespace RalveZa
{
    /// <summary>
    /// The upgrade levels of a unit, numbered as EntityUpgrade.upgradeLevel counts them.
    /// </summary>
    public enum UnitUpgradeLevel
    {
        Lvl1 = 1,
        Lvl2 = 2,
        Lvl3 = 3,
    }
}
