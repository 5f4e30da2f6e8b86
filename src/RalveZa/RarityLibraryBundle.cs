/*
 * A Unity ScriptableObject that holds the list of RarityVO entries. Its nested Loader loads the
 * "rarity_library" asset and casts it with as, which yields null for any other type.
 */
using System.Collections.Generic;
using RalveZa.BundlePipeline;
using UnityEngine;

namespace RalveZa
{
	public class RarityLibraryBundle : ScriptableObject
	{
		public RarityLibraryBundle() {}
		public List<RarityVO> rarityVOs;

		class Loader : BundleAssetLoader<RarityLibraryBundle>
		{
			public Loader() : base("rarity_library", (asset, bundle) => asset as RarityLibraryBundle) { }
		}
	}
}
