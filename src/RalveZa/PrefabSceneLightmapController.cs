using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace RalveZa
{
	public class PrefabSceneLightmapController : MonoBehaviour
	{
		private int[] newLightmapIndexes;
		private PrefabSceneLightmapData lightmapData;

		void Awake ()
		{
			lightmapData = GetComponent<PrefabSceneLightmapData>();
		}
		
		void OnEnable()
		{
			// One slot per stored lightmap. OnDestroy and Update both depend on this array being
			// set here.
			newLightmapIndexes = new int[lightmapData.lightmapsFar.Length];
			if (newLightmapIndexes.Length == 0)
				return;
			
			var lightmaps = new List<LightmapData> (LightmapSettings.lightmaps);
			// Maps each lightmap texture already in the scene to its index, so a shared texture
			// reuses the existing slot; slots that a destroyed prefab cleared hold none and are left
			// out. Duplicate textures in the scene would make ToDictionary throw.
			var indexMap = lightmaps.Select ((d, i) => new { d.lightmapColor, i }).Where (d => d.lightmapColor != null).ToDictionary (d => d.lightmapColor, d => d.i);
			
			// for baking over existing lightmaps
			for (int i = 0; i < lightmapData.lightmapsFar.Length; i++)
			{
				var newLightmap = lightmapData.lightmapsFar [i];
				int newIndex = 0;
				if (newLightmap == null || !indexMap.TryGetValue (newLightmap, out newIndex))
					newIndex = lightmaps.Count;
				newLightmapIndexes[i] = newIndex;
				
				if (newIndex >= lightmaps.Count)
				{
					var data = new LightmapData();
					data.lightmapColor = newLightmap;
					lightmaps.Add(data);
				}
				else
				{
					lightmaps[newIndex].lightmapColor = newLightmap;
				}
			}
			
			LightmapSettings.lightmaps = lightmaps.ToArray();
			
			foreach (var r in lightmapData.rendererSettings) {
				// ignore default value
				if (r.lightmapIndex < 0)
					continue;
				// ignore invalid settings to avoid lightmapIndex errors
				if (r.lightmapIndex >= newLightmapIndexes.Length)
					continue;
				// Stored indexes refer to lightmapsFar positions and are remapped here to scene
				// slots.
				r.renderer.lightmapIndex = newLightmapIndexes[r.lightmapIndex];
				// A zero vector is read as "not stored", and the renderer's own value is kept.
				if (r.lightmapScaleOffset != Vector4.zero)
					r.renderer.lightmapScaleOffset = r.lightmapScaleOffset;
			}
		}
		
		void OnDestroy()
		{
			// Remove lightmaps again
			if (newLightmapIndexes.Length == 0)
				return;
			
			var lightmaps = LightmapSettings.lightmaps;
			for (int i = 0; i < newLightmapIndexes.Length; i++)
			{
				var newIndex = newLightmapIndexes[i];
				if (newIndex < 0 || newIndex >= lightmaps.Length)
					continue;
				// Slots are cleared rather than removed, so indexes used by other prefabs stay
				// valid.
				lightmaps[newIndex].lightmapColor = null;
				lightmaps[newIndex].lightmapDir = null;
			}
			LightmapSettings.lightmaps = lightmaps;
		}

		void Update()
		{
			// this is a hack for some platforms that release/recreate the lightmaps array
			// after the first update and then set it to an empty array !
			// in this case: if there are lightmaps available, but the array is empty, we can
			// recreate the missing entries
			if (newLightmapIndexes.Length > 0 && LightmapSettings.lightmaps.Length == 0)
				OnEnable ();
		}
	}
}
