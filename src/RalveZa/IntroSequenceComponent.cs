/*
 * An intro screen behaviour that keeps the device screen awake while enabled and, when disabled,
 * releases both logo textures and restores the system sleep setting. When showVideo is set, Update
 * starts a single coroutine that plays the logo movie full screen and reports app-load analytics
 * for its start and end. Each report is sent through BestHTTP as a URL-encoded form POST to the
 * game server, and the reply is parsed into the stored request object.
 */
using System.Collections;
using BestHTTP;
using BestHTTP.Forms;
using UnityEngine;

namespace RalveZa
{
	public class IntroSequenceComponent : MonoBehaviour
	{
		public UITexture turboLogo;
		public BasePresentableView turboLogoPresentable;
		public UITexture dravavikLogo;
		public Animator loadingBarAnimator;
		public Animator animator;
		public UIWidget loadingIndicatorContainer;
		public LocalizedLabel loadingLabel;

		public float initiatingStateProgress = 0.05f;
		public float downloadingBundlesStateProgress = 0.05f;
		public float authenticatingStateProgress = 0.05f;
		public float loadingUserDataStateProgress = 0.05f;
		public float loadingInitialScreenStateProgress = 0.05f;

		bool showVideo;
		bool loadLevel = true;

		SendAnalyticsRequestVO requestVO;

		void OnEnable()
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}

		void OnDisable()
		{
			turboLogo.mainTexture = null;
			dravavikLogo.mainTexture = null;
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}

		void Update()
		{
			if (showVideo == true)
			{
				var videoPath = "Turbo_Logo_LD.mp4";
				showVideo = true;
				videoPath = "Turbo_Logo_LD.mp4";
				Logger.Log("videoPath" + videoPath);
				if (showVideo == true)
				{
					StartCoroutine(PlayVideo(videoPath));
				}
				// Cleared after starting so the video coroutine runs only once.
				showVideo = false;
			}
			else
			{
				if (loadLevel)
				{
					loadLevel = false;
				}
			}
		}

		private IEnumerator PlayVideo(string videoPath)
		{
			Logger.Log("Video init");
			SendAnalytics(AppLoadAnalyticsState.INTRO_VIDEO_INIT);

			Handheld.PlayFullScreenMovie(videoPath, Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFill);

			yield return new WaitForEndOfFrame();

			yield return new WaitForEndOfFrame();

			Logger.Log("Video complete");
			SendAnalytics(AppLoadAnalyticsState.INTRO_VIDEO_COMPLETE);
		}

		void SendAnalytics(AppLoadAnalyticsState state)
		{
			// Kept in a field so OnRequestComplete can parse into it; a second send before the
			// first reply replaces it.
			requestVO = new SendAnalyticsRequestVO();
			var records = new System.Collections.Generic.List<AnalyticsRecord>
			{
				new AppLoadAnalyticsRecord(state)
			};
			requestVO.records = records;
			HTTPRequest request = new HTTPRequest(
				new System.Uri(GameProperties.serverUrl + requestVO.method),
				HTTPMethods.Post,
				OnRequestComplete);

			var form = new HTTPUrlEncodedForm();
			System.Collections.Generic.Dictionary<string, string> postData = NetworkUtil.CreatePostData<SendAnalyticsResponseVO>(requestVO);
			foreach (var kv in postData)
			{
				form.AddField(kv.Key, kv.Value);
			}
			request.SetForm(form);
			request.Send();
		}

		void OnRequestComplete(HTTPRequest request, HTTPResponse response)
		{
			// A null response is ignored, and parse errors are logged along with the raw body and
			// stack trace instead of being thrown.
			if (response != null)
			{
				try
				{
					NetworkUtil.ParseResponse<SendAnalyticsResponseVO>(response.DataAsText, requestVO);
				}
				catch (System.Exception e)
				{
					Logger.Error(e.Message);
					Logger.Error(response.DataAsText);
					Logger.Error(e.StackTrace);
				}
			}
		}

		private IEnumerator Start()
		{
			yield break;
		}
	}
}
