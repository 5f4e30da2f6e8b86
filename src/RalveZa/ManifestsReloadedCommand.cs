/*
 * Reloads the bundle service from its current manifest and then dispatches
 * BundleManifestReloadedSignal, so listeners run only after the reload call has returned.
 */
namespace RalveZa
{
    using strange.extensions.command.impl;

    public class ManifestsReloadedCommand : Command
    {

        [Inject]
        public IBundleService bundleService { get; set; }

        [Inject]
        public BundleManifestReloadedSignal bundleManifestReloadedSignal { get; set; }

        public override void Execute()
        {
            Logger.Log("ManifestsReloadedCommand");
            bundleService.ReloadFromCurrentManifest();
            bundleManifestReloadedSignal.Dispatch();
        }
    }
}
