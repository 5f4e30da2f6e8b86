/*
 * Initializes the manifest file data provider, keeping the command retained until its Init promise
 * continues. The work is bracketed by DATA_MANIFEST_INIT and DATA_MANIFEST_COMPLETE app-load
 * analytics events.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace RalveZa
{
    public class LoadDataManifestCommand : Command
    {
        [Inject]
        public IManifestFileDataProvider manifestFileData { get; set; }
		[Inject]
		public SendAppLoadAnalyticsSignal sendAppLoadAnalyticsSignal { get; set; }
        public override void Execute()
        {
            Logger.Log("LoadDataManifestCommand");

            Retain();
			sendAppLoadAnalyticsSignal.Dispatch(new AppLoadAnalyticsParam(AppLoadAnalyticsState.DATA_MANIFEST_INIT));
            manifestFileData.Init().Then(OnManifestFileDataComplete);
        }

        private void OnManifestFileDataComplete()
        {
            Logger.Log("'manifestFileData' Complete.");
			
			sendAppLoadAnalyticsSignal.Dispatch(new AppLoadAnalyticsParam(AppLoadAnalyticsState.DATA_MANIFEST_COMPLETE));
            // Release is only reached through the Then continuation, so the command stays retained
            // until the manifest data finishes initializing.
            Release();
        }
    }
}
