using UnityEngine;
using strange.extensions.command.impl;
using System.Collections;
using System.Collections.Generic;

namespace RalveZa
{
    public class DownloadObbCommand : Command
    {
        [Inject]
        public IOperationExecutor executor { get; set; }
		[Inject]
		public SendAppLoadAnalyticsSignal sendAppLoadAnalyticsSignal { get; set; }
        public override void Execute()
        {
            if (!GameProperties.androidSplitBinary)
			{
				return;
			}

            Logger.Log("DownloadObbCommand");
            Retain();
			executor.Execute(DownloadObb());
        }

		private IEnumerator DownloadObb()
		{
			#if !UNITY_EDITOR && UNITY_ANDROID
			if (GooglePlayDownloader.RunningOnAndroid())
			{
				string expPath = GooglePlayDownloader.GetExpansionFilePath();
				if (expPath != null)
				{
					string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
					string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);

					if (mainPath == null)
					{
						sendAppLoadAnalyticsSignal.Dispatch(new AppLoadAnalyticsParam(AppLoadAnalyticsState.OBB_INIT, null));
						GooglePlayDownloader.FetchOBB();
						//wait at least one frame until the intent is fired and the application is paused and unpaused
						yield return new WaitForEndOfFrame();
						yield return new WaitForEndOfFrame();
						sendAppLoadAnalyticsSignal.Dispatch(new AppLoadAnalyticsParam(AppLoadAnalyticsState.OBB_COMPLETE, null));
					}
				}
			}
			#endif
			Release();
			yield break;
		}
	}
}
