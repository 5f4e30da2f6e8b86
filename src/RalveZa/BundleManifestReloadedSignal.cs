using strange.extensions.signal.impl;

namespace RalveZa
{
    /// <summary>
    /// Dispatched when the bundle manifest has been loaded again, so what came from the old
    /// bundles is reloaded.
    /// </summary>
    public class BundleManifestReloadedSignal : Signal
    {
    }
}
