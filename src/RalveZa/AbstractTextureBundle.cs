using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// A texture from a bundle; each kind of texture library has its own bundle type.
    /// </summary>
    public abstract class AbstractTextureBundle
    {
        public Texture2D texture;
    }
}
