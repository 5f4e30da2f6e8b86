/*
 * Holds an audio clip from a bundle; the nested Loader turns the main asset of each "audio" bundle
 * in the manifest into one.
 */
using RalveZa.BundlePipeline;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// A sound from a bundle.
    /// </summary>
    public class AudioAssetBundle
    {
        /// <summary>
        /// Null when the bundle's main asset is not an AudioClip, since the loader casts it with
        /// "as".
        /// </summary>
        public AudioClip audioClipAsset;

        class Loader : BundleAssetLoader<AudioAssetBundle>
        {
            public Loader() : base("audio", (asset, bundle) => new AudioAssetBundle { audioClipAsset = asset as AudioClip }) { }
        }
    }
}
