/*
 * Serializable manifest holding a channel, a version, a maximum quality and its bundle entries.
 */
using System;
using System.Collections.Generic; 

namespace RalveZa.BundlePipeline {
    [Serializable]
	public class RuntimeManifest {
		public string channel;
        public int version;
        public int maxQuality;
		public List<RuntimeManifestBundle> assets;
	}
}
