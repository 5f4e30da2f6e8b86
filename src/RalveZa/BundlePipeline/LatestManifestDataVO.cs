using System.Collections.Generic;

namespace RalveZa.BundlePipeline {
    /// <summary>
    /// Latest manifest data vo is an end product metadata file that contains the name of the manifest and the
    /// versions of manifest that are available for each quality.
    /// </summary>
    public class LatestManifestDataVO {
        public string fileName { get; set; }
        public int manifestVersion { get; set; }
        /// <summary>
        /// Keyed by quality level; each value is the manifest entry available for that quality.
        /// </summary>
        public Dictionary<int, string> runtimeQualities { get; set; }
    }
}
