/*
 * Stores a prefab's baked lightmap textures, plus the lightmap index and scale/offset of each lit
 * renderer. Awake adds a PrefabSceneLightmapController to the same object, which reads these
 * arrays when enabled. The SetupFromScene extension fills both arrays from the current scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace RalveZa
{
	public class PrefabSceneLightmapData : MonoBehaviour
	{
		[Serializable]
		public class RendererLightmapSettings
		{
			public Renderer renderer;
			/// <summary>
			/// This is an index into lightmapsFar; the controller remaps it to a slot in the
			/// scene's lightmap array.
			/// </summary>
			public int lightmapIndex;
			public Vector4 lightmapScaleOffset;
		}

		public Texture2D[] lightmapsFar;
		
		// filled in when fetching textures & saving prefab (see PrefabSceneLightmapDataUtil)
		public RendererLightmapSettings[] rendererSettings;

		void Awake ()
		{
			gameObject.AddComponent<PrefabSceneLightmapController>();
		}
	}

	public static class PrefabSceneLightmapDataUtil
	{
		public static void SetupFromScene(this PrefabSceneLightmapData data)
		{
			// only far lightmaps
			data.lightmapsFar = LightmapSettings.lightmaps.Select (d => d.lightmapColor).ToArray ();

			var rendererSettings = new List<PrefabSceneLightmapData.RendererLightmapSettings>();
			// Collects every active Renderer in the loaded scene, not only those under this
			// object; renderers with a negative index are left out.
			var meshRenderers = UnityEngine.Object.FindObjectsOfType<Renderer>();
			foreach (var m in meshRenderers)
			{
				if (m.lightmapIndex < 0)	// do not store unlit objects
					continue;

				var s = new PrefabSceneLightmapData.RendererLightmapSettings();
				s.renderer = m;
				s.lightmapIndex = m.lightmapIndex;
				s.lightmapScaleOffset = m.lightmapScaleOffset;
				rendererSettings.Add (s);
			}
			data.rendererSettings = rendererSettings.ToArray ();
		}
	}
}
