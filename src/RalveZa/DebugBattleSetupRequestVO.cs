namespace RalveZa
{
    /// <summary>
    /// Tells a battle process run for debugging which match to run and where its server (STP) is,
    /// to fetch the match from.
    /// </summary>
    public class DebugBattleSetupRequestVO : NetworkRequestVO<DebugBattleSetupResponseVO>
    {
        public string match_id;
        public string stp_host;
        public string stp_port;

        public DebugBattleSetupRequestVO()
            : base("battle/debug_setup")
        {
            SetRequiresSessionToken(false);
        }
    }
}
