namespace RalveZa
{
    /// <summary>
    /// The battle messages sent through the proxy, which forwards them to the battle process on
    /// port of server server_index running match_id.
    /// </summary>
    public class BattleMatchDataProxyRequestVO : BattleMatchDataRequestVO
    {
        public int port;
        public int server_index;
        public string match_id;

        public BattleMatchDataProxyRequestVO()
            : base("battle/proxy/match_data")
        {
        }
    }
}
