/*
 * Implements INetworkService for tests by posting each request as form data to baseUrl plus the
 * request's method. It waits for and parses the reply, so callbacks run before ExecuteRequest
 * returns. LogIn sends a device login that may create the account and keeps the session token for
 * later requests' post data. Repeating and instant requests are sent once, like ordinary ones.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using strange.extensions.promise.impl;
using UnityEngine.Networking;

namespace RalveZa.Tests
{
    /// <summary>
    /// Sends each request to the server stand-in and answers it at once, with the post data
    /// NetworkService sends, to the method's path.
    /// </summary>
    public class ServerNetwork : INetworkService
    {
        private readonly HttpClient http = new HttpClient();
        private readonly string baseUrl;
        /// <summary>
        /// This stays null until a login succeeds, and is passed to CreatePostData on every
        /// request.
        /// </summary>
        public string sessionToken;
        public LoginResponseVO login;

        public ServerNetwork(string baseUrl) { this.baseUrl = baseUrl; }

        /// <summary>A network logged in as the device's player, made on its first login.</summary>
        public static ServerNetwork LogIn(string baseUrl, string device)
        {
            var network = new ServerNetwork(baseUrl);
            var request = new LoginRequestVO(TurboLoginType.DEVICE.id, device) { cmds = new List<string> { "allow-account-autocreate" } };
            request.onSuccess = response => { network.sessionToken = response.session_token; network.login = response; };
            // The request is synchronous, so the token is set by the time LogIn returns; on a
            // failed login it stays null.
            network.ExecuteRequest(request);
            return network;
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Port 0 makes the OS choose a free loopback port, which is read back before the
            // listener stops.
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void ExecuteRequest<TResponse>(NetworkRequestVO<TResponse> requestVO) where TResponse : NetworkResponseVO, new()
        {
            var form = new FormUrlEncodedContent(NetworkUtil.CreatePostData(requestVO, sessionToken));
            // Result blocks on both the post and the body read.
            TResponse response = NetworkUtil.ParseResponse(http.PostAsync(baseUrl + requestVO.method, form).Result.Content.ReadAsStringAsync().Result, requestVO);
            (response.IsFail() ? requestVO.onFailure : requestVO.onSuccess)?.Invoke(response);
        }

        /// <summary>
        /// The frequency and immediate arguments are ignored; the request is sent once.
        /// </summary>
        public void ExecuteRequestOnRepeat<TResponse>(NetworkRequestVO<TResponse> requestVO, float frequency, bool immediate) where TResponse : NetworkResponseVO, new() { ExecuteRequest(requestVO); }

        public void SendInstantNetworkRequest<TResponse>(NetworkRequestVO<TResponse> requestVO) where TResponse : NetworkResponseVO, new() { ExecuteRequest(requestVO); }

        public Promise<DownloadHandler> Download(string url) { throw new NotSupportedException(); }

        public NetworkConnectionController connectionController { get { return null; } }
    }
}
