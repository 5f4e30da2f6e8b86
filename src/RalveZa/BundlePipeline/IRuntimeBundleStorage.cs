/*
 * Contract for loading runtime manifest bundles through a strange promise that resolves with
 * BundleLoadData, caching them, and checking the cache.
 */
using System.Collections;

namespace RalveZa.BundlePipeline
{
    public interface IRuntimeBundleStorage
    {
        strange.extensions.promise.impl.Promise<BundleLoadData> LoadAssetBundle(RuntimeManifestBundle bundle, bool forceRemote = false);
        /// <summary>
        /// Returns an IEnumerator, so a caller steps it, for example as a Unity coroutine.
        /// </summary>
        IEnumerator CacheAssetBundle(RuntimeManifestBundle manifestBundle);
        bool IsCached(RuntimeManifestBundle manifestBundle);
    }
}
