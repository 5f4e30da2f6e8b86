using System;

namespace RalveZa.BundlePipeline
{
    /// <summary>
    /// A bundle of the manifest: its file (guid), the asset it holds (name, of type assetType),
    /// and how early it is downloaded (higher first).
    /// </summary>
    [Serializable]
    public class RuntimeManifestBundle
    {
        public string guid;
        public string name;
        public string assetType;
        public int downloadPriority;

        public override string ToString()
        {
            return assetType + "/" + name + " (" + guid + ")";
        }
    }
}
