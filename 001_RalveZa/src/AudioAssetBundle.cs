using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// A sound from a bundle.
    /// </summary>
    public class AudioAssetBundle
    {
        public AudioClip audioClipAsset;
    }
}
