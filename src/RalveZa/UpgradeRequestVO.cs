/*
 * Sends the upgrade id of the entry to the "upgrade" endpoint; a null entry throws at
 * construction.
 */
namespace RalveZa
{
    public class UpgradeRequestVO : NetworkRequestVO<UpgradeResponseVO>
    {
        public string upgrade_id;

        public UpgradeRequestVO(UpgradeEntryData upgradeEntryData)
            : base("upgrade")
        {
            upgrade_id = upgradeEntryData.upgrade_id;
        }
    }
}
