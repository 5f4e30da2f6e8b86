namespace RalveZa
{
    /// <summary>
    /// Sends this player's battle messages to the battle process and fetches those waiting for
    /// it. key is the player's key in the match; time_stamp, the client's send time, lets the
    /// reply measure the clocks' offset.
    /// </summary>
    public class BattleMatchDataRequestVO : NetworkRequestVO<BattleMatchDataResponseVO>
    {
        public BattleNetworkMessageBundleVO data;
        public string key;
        public long time_stamp;

        public BattleMatchDataRequestVO()
            : this("battle/match_data")
        {
        }

        protected BattleMatchDataRequestVO(string method)
            : base(method)
        {
            SetRequiresSessionToken(false);
        }
    }
}
