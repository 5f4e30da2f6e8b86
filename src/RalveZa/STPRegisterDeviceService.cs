/*
 * Stores a push device token on the user model and sends it, with its platform id, to the server.
 * The token stays on the model whether or not the request succeeds.
 */
using UnityEngine;

namespace RalveZa
{
	public class STPRegisterDeviceService : IRegisterDeviceService
	{
		[Inject]
		public IOperationExecutor executor { get; set; }
		[Inject]
		public INetworkService networkService { get; set; }
		[Inject]
		public IUserModel userModel { get; set; }

		public void RegisterDevice(string deviceToken, string platform)
		{
			Logger.Log("Device Token: " + deviceToken, GameLoggerLevel.PUSH_NOTIFICATIONS);
			userModel.deviceToken = deviceToken;
			string platformId = platform;
			RegisterDeviceRequestVO request = new RegisterDeviceRequestVO(platformId, deviceToken);
			request.onSuccess = (responseVO) =>
			{
				Logger.Log("RegisterDevice Success", GameLoggerLevel.PUSH_NOTIFICATIONS);
			};

			request.onFailure = (responseVO) =>
			{
			};
			networkService.ExecuteRequest(request);
		}
	}
}
