using strange.extensions.signal.impl;

namespace RalveZa
{
    /// <summary>
    /// Dispatched as each bundle starts caching.
    /// </summary>
    public class BundleCachingSignal : Signal<BundleCachingSignalParams>
    {
    }
}
