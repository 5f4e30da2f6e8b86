using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// The account logged in: its session token, its player's profile, progress and balance, the
    /// inventory items asked for, and the server to use from now on.
    /// </summary>
    public class LoginResponseVO : NetworkResponseVO
    {
        public string session_token;
        public string turbo_user_id;
        public string name;
        public string photo_url;
        public int primaryColorIndex;
        public int secondaryColorIndex;
        public int level;
        public int xp;
        public int pvp_tier;
        public int pvp_cred;
        public List<ItemVO> items;
        public List<ItemVO> currency_balance;
        /// <summary>
        /// The server's host for the rest of the session, without protocol.
        /// </summary>
        public string server_url;
        public string ping_server_url;
        /// <summary>
        /// The server's clock, milliseconds since the Unix epoch.
        /// </summary>
        public long server_time;
    }
}
