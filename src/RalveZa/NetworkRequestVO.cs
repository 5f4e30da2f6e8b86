using System;
using Newtonsoft.Json;

namespace RalveZa
{
    /// <summary>
    /// A call to the game server: the request's own fields are the JSON the server reads (see
    /// NetworkUtil.CreatePostData), and the members here, none of them sent, tell the network
    /// service where and how to send it and whom to call back with the TResponse it parses.
    /// </summary>
    public abstract class NetworkRequestVO<TResponse> where TResponse : NetworkResponseVO
    {
        /// <summary>
        /// The server path of the call, appended to the server URL.
        /// </summary>
        [JsonIgnore] public string method;
        /// <summary>
        /// Sends to this base URL instead of the game server's.
        /// </summary>
        [JsonIgnore] public string serverUrlOverride;
        [JsonIgnore] public NetworkRequestPriority priority = NetworkRequestPriority.DEFAULT;
        [JsonIgnore] public NetworkImportanceFlag importensFlag = NetworkImportanceFlag.Normal;
        /// <summary>
        /// Milliseconds a call runs before the progress bar shows; by default it never shows.
        /// </summary>
        [JsonIgnore] public long progressHandlingTime = long.MaxValue;
        [JsonIgnore] public bool trackProgress = true;
        [JsonIgnore] public bool logsToConsole = true;
        [JsonIgnore] public bool sendsCallStats = true;
        [JsonIgnore] public bool cancelled;

        [JsonIgnore] public Action<TResponse> onSuccess;
        [JsonIgnore] public Action<TResponse, NetworkRequestVO<TResponse>> onSuccessExt;
        [JsonIgnore] public Action<TResponse> onFailure;
        [JsonIgnore] public Action<TResponse, NetworkRequestVO<TResponse>> onFailureExt;
        [JsonIgnore] public Action<Exception> onConnectionError;
        /// <summary>
        /// Called after onSuccess or onFailure.
        /// </summary>
        [JsonIgnore] public Action<TResponse> onComplete;

        /// <summary>
        /// A call that requires the session token is not sent without one.
        /// </summary>
        [JsonIgnore] public bool requiresSessionToken { get; private set; }

        protected NetworkRequestVO(string method)
        {
            this.method = method;
            requiresSessionToken = true;
        }

        public void SetRequiresSessionToken(bool requiresSessionToken)
        {
            this.requiresSessionToken = requiresSessionToken;
        }

        public int GetRequestPriorityInt()
        {
            return (int)priority;
        }

        public override string ToString()
        {
            return GetType().Name + "(" + method + ")";
        }
    }
}
