/*
 * Collects or clones the materials used by an object's renderers. The internal pass replaces each
 * distinct shared material with one copy and reuses that copy wherever the same original recurs,
 * so renderers that shared a material still share its clone. MakeMaterialsUniqueInObject also
 * repoints the entries of the first BundledPrefabMaterialSettings found from originals to clones.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using RalveZa;

public static class MaterialUtil
{
	public static Material[] GetAllMaterials(GameObject obj, bool includeInactive = false) {
		return obj.GetComponentsInChildren<Renderer>(includeInactive)
			.SelectMany(r => r.sharedMaterials)
			.Where(m => m != null)
			.Distinct()
			.ToArray();
	}

	public static Material[] MakeMaterialsUniqueInObject(this GameObject obj) {
		var renderers = obj.GetComponentsInChildren<Renderer>();
		var matDict = MakeMaterialsUniqueInCollectionInternal(renderers);

		var bundledPrefab = obj.GetComponentInChildren<BundledPrefabMaterialSettings>();
		if (bundledPrefab != null) {
			for (var i = 0; i < bundledPrefab.materialSettings.Count; ++i) {
				var mat = bundledPrefab.materialSettings[i].material;
				if (matDict.ContainsKey(mat)) {
					bundledPrefab.materialSettings[i].material = matDict[mat];
				}
			}
		}

		return matDict.Values.Distinct().ToArray();
	}

	public static void MakeMaterialsUniqueInCollection(Renderer[] renderers) {
		MakeMaterialsUniqueInCollectionInternal(renderers);
	}

	static Dictionary<Material, Material> MakeMaterialsUniqueInCollectionInternal(Renderer[] renderers) {
		Dictionary<Material, Material> matDict = new Dictionary<Material, Material>();

		foreach (var renderer in renderers) {
			// sharedMaterials returns an array copy, so the edits below take effect only once the
			// array is assigned back at the end of the loop.
			var sharedMaterials = renderer.sharedMaterials;
			for (var i = 0; i < sharedMaterials.Length; ++i) {
				if (sharedMaterials[i] == null) continue;
				if (matDict.ContainsKey(sharedMaterials[i])) {
					sharedMaterials[i] = matDict[sharedMaterials[i]];
				}
				else {
					var newMat = new Material(sharedMaterials[i]);
					// renderQueue and shaderKeywords are copied onto the clone explicitly.
					newMat.renderQueue = sharedMaterials[i].renderQueue;
					newMat.shaderKeywords = sharedMaterials[i].shaderKeywords;
					matDict.Add (sharedMaterials[i], newMat);

					sharedMaterials[i] = newMat;
				}
			}
			renderer.sharedMaterials = sharedMaterials;
		}

		return matDict;
	}
}
