using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace RalveZa
{
    /// <summary>
    /// How the client talks to the game server: a request is POSTed, form encoded, to the server
    /// URL plus the request's method, with three fields: "txn", an id of the call; "session_token"
    /// when the player has one (a request that requires it is not sent without); and "data", the
    /// request's own fields as JSON. The reply is the response VO as JSON.
    /// </summary>
    public static class NetworkUtil
    {
        /// <summary>
        /// One server URL per configured port, "protocol host:port/"; an empty port gives the URL
        /// with no port. The first is the one in use.
        /// </summary>
        public static void SetupServerURLs()
        {
            var urls = new List<string>();
            foreach (string port in GameProperties.serverPorts)
            {
                string trimmed = port.Trim();
                urls.Add(GameProperties.serverProtocol + GameProperties.serverHost + (trimmed.Length > 0 ? ":" + trimmed : string.Empty) + "/");
            }
            GameProperties.serverUrls = urls;
            GameProperties.serverUrl = urls[0];
        }

        /// <summary>
        /// The URL of the request, or null when it is not a valid absolute URL.
        /// </summary>
        public static Uri GetSafeURI<TResponse>(NetworkRequestVO<TResponse> requestVO) where TResponse : NetworkResponseVO
        {
            string baseUrl = string.IsNullOrEmpty(requestVO.serverUrlOverride) ? GameProperties.serverUrl : requestVO.serverUrlOverride;
            Uri uri;
            if (Uri.TryCreate(baseUrl + requestVO.method, UriKind.Absolute, out uri))
            {
                return uri;
            }
            Logger.Error("Invalid URL for " + requestVO + ": " + baseUrl + requestVO.method);
            return null;
        }

        /// <summary>
        /// Throws InvalidSessionException when the request requires a session token and none is
        /// given.
        /// </summary>
        public static Dictionary<string, string> CreatePostData<TResponse>(NetworkRequestVO<TResponse> requestVO, string sessionToken = null) where TResponse : NetworkResponseVO
        {
            var postData = new Dictionary<string, string>();
            postData["txn"] = Guid.NewGuid().ToString("N");
            if (!string.IsNullOrEmpty(sessionToken))
            {
                postData["session_token"] = sessionToken;
            }
            else if (requestVO.requiresSessionToken)
            {
                throw new InvalidSessionException("No session token for " + requestVO);
            }
            postData["data"] = GetSerializedRequestData(requestVO, sessionToken);
            return postData;
        }

        /// <summary>
        /// The request's own fields as the JSON the server reads; the session token travels beside
        /// it, never in it.
        /// </summary>
        public static string GetSerializedRequestData<TResponse>(NetworkRequestVO<TResponse> requestVO, string sessionToken) where TResponse : NetworkResponseVO
        {
            return JsonConvert.SerializeObject(requestVO);
        }

        /// <summary>
        /// The post data as a URL query: "key=value&amp;key=value", both sides escaped.
        /// </summary>
        public static string GetPostDataAsString(Dictionary<string, string> postData)
        {
            var query = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in postData)
            {
                if (query.Length > 0)
                {
                    query.Append('&');
                }
                query.Append(Uri.EscapeDataString(pair.Key)).Append('=').Append(Uri.EscapeDataString(pair.Value ?? string.Empty));
            }
            return query.ToString();
        }

        /// <summary>
        /// The reply as TResponse, marked with the method it answers. Throws when the text is not
        /// JSON of that shape.
        /// </summary>
        public static TResponse ParseResponse<TResponse>(string text, NetworkRequestVO<TResponse> requestVO) where TResponse : NetworkResponseVO
        {
            TResponse response = JsonConvert.DeserializeObject<TResponse>(text);
            response.method = requestVO.method;
            return response;
        }
    }
}
