using Newtonsoft.Json;

namespace RalveZa
{
    /// <summary>
    /// What every server reply holds: ack is true when the call succeeded; otherwise return_code
    /// tells why, return_info and error describe it for people.
    /// </summary>
    public class NetworkResponseVO
    {
        public const string APP_REQUIRES_UPDATE = "app_requires_update";
        public const string INVALID_SESSION = "invalid_session";
        public const string EXPIRED_SESSION = "expired_session";

        public bool ack;
        public string return_code;
        public string return_info;
        public string error;

        /// <summary>
        /// The method of the request this replies to, set when the reply is parsed.
        /// </summary>
        [JsonIgnore] public string method;
        [JsonIgnore] public ResponseStatus networkCallResponseStatus;

        public bool IsSuccess()
        {
            return ack;
        }

        public bool IsFail()
        {
            return !ack;
        }

        public bool IsAppRequiresUpdate()
        {
            return return_code == APP_REQUIRES_UPDATE;
        }

        public bool IsInvalidSession()
        {
            return return_code == INVALID_SESSION;
        }

        public bool IsExpiredSession()
        {
            return return_code == EXPIRED_SESSION;
        }

        public bool IsConnectionError()
        {
            return networkCallResponseStatus == ResponseStatus.ConnectionError;
        }
    }
}
