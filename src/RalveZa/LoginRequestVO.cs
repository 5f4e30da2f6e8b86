using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// Logs in with a provider's token (see TurboLoginType), or links or unlinks a provider to the
    /// account of the session, as cmds says. Only linking and unlinking need the session token.
    /// </summary>
    public class LoginRequestVO : NetworkRequestVO<LoginResponseVO>
    {
        public string provider_type;
        public string provider_access_token;
        public string name;
        /// <summary>
        /// The tags of the inventory items the reply is to carry.
        /// </summary>
        public List<string> return_items_tag_ids;
        public List<string> cmds;
        public Dictionary<string, object> session_data = new Dictionary<string, object>();

        public LoginRequestVO(string providerType, string providerAccessToken)
            : base("login")
        {
            provider_type = providerType;
            provider_access_token = providerAccessToken;
            SetRequiresSessionToken(false);
        }
    }
}
