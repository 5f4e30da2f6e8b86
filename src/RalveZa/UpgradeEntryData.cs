namespace RalveZa
{
    /// <summary>
    /// The upgrade a player asks for.
    /// </summary>
    public class UpgradeEntryData
    {
        public string upgrade_id;
    }
}
