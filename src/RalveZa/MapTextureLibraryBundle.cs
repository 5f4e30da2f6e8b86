/*
 * Holds a serialized list of map texture entries, loaded by a nested loader keyed
 * "map_texture_library".
 */
using System.Collections.Generic;
using RalveZa.BundlePipeline;
using UnityEngine;
namespace RalveZa
{
	/// <summary>
	/// Asset bundling the map texture entries.
	/// </summary>
	public class MapTextureLibraryBundle : ScriptableObject
	{
		public List<MapTextureItemVO> textureItemVOs;

		class Loader : BundleAssetLoader<MapTextureLibraryBundle>
		{
			/// <summary>
			/// The "as" cast returns null when the loaded asset is not this type.
			/// </summary>
			public Loader() : base("map_texture_library", (asset, bundle) => asset as MapTextureLibraryBundle) { }
		}
	}
}
