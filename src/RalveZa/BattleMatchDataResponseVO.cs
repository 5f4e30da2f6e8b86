namespace RalveZa
{
    /// <summary>
    /// The battle process's messages for this player since the last call.
    /// </summary>
    public class BattleMatchDataResponseVO : NetworkResponseVO
    {
        public BattleNetworkMessageBundleVO data;
    }
}
