/*
 * Intro loading screen contract: shows and hides the main and supplementary logos, sets progress
 * per GameIntroState plus additional progress, and sets a loading message.
 */
using UnityEngine;

namespace RalveZa
{
		public enum GameIntroState
		{
				Initiating,
				LoadingGameData,
				DownloadingBundles,
				Authenticating,
				LoadingUserData,
				LoadingInitialScreen,
		}

		public interface IGameIntroService
		{
				float currentProgress { get; }

				float currentAditionalProgress { get; }

				string currentMessage { get; }

				void Init();

				void Cleanup();

				void ShowMainLogo();

				void HideMainLogo();
				
				void ShowSupplementaryLogo();
						
				void HideSupplementaryLogo();
				
				/// <summary>
				/// Unless allowBackwardProgress is passed as false, progress may move backward.
				/// </summary>
				void SetIntroLoadingProgress(GameIntroState state, float additionalProgress = 0f, bool allowBackwardProgress = true);
					
				void SetLoadingMessage(string msg);
					
				float ProgressForState(GameIntroState state);
		}
}
