using UnityEngine;
using UnityEngine.Networking;
using strange.extensions.promise.impl;

namespace RalveZa{
	/// <summary>
	/// Sends requests described by NetworkRequestVO; responses are built as TResponse.
	/// </summary>
	public interface INetworkService
	{
		///<summary>Initiates a request using the settings in the passed in config.</summary>
		///<param name="requestVO">A config containing the request type, data to send, parameters, response handling, calling object, and other optional settings.</param>
		void ExecuteRequest<TResponse>(NetworkRequestVO<TResponse> requestVO) where TResponse : NetworkResponseVO,  new();
		
		///<summary>Initiates a request using the settings in the passed in config and repeats it at a given frequency.</summary>
		///<param name="requestVO">A config containing the request type, data to send, parameters, response handling, calling object, and other optional settings.</param>
		///<param name="frequency">Time between each request.</param>
		///<param name="immediate">If set to <c>true</c> the request is executed as soon as it is executed even if the request is not yet due to be executed.</param>
		void ExecuteRequestOnRepeat<TResponse>(NetworkRequestVO<TResponse> requestVO, float frequency = 10f, bool immediate = true) where TResponse : NetworkResponseVO,  new();

		/// <summary>
		/// Downloads the URL; resolves with the download handler.
		/// </summary>
		Promise<DownloadHandler> Download (string url);

        /// <summary>
        /// Sends the request without waiting in any queue.
        /// </summary>
        void SendInstantNetworkRequest<TResponse>(NetworkRequestVO<TResponse> requestVO) where TResponse : NetworkResponseVO,  new();

        /// <summary>
        /// Tracks connection state.
        /// </summary>
        NetworkConnectionController connectionController { get; }
    }
}
