/*
 * Keeps, for each material on a prefab, a shader name, render queue, keywords and typed property
 * values, and applies them through an extension method. For each entry, ApplyMaterialSettings
 * looks the shader up by name in a shader library service, sets the queue, writes each property
 * according to its type, and then enables the listed keywords.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RalveZa;

namespace RalveZa
{
	public class BundledPrefabMaterialSettings : MonoBehaviour
	{
		public enum PropType
		{
			Color = 0,
			Vector = 2,
			Float,
			Range,
			Texture,
			TextureScale,
			TextureOffset

		};

		[Serializable]
		public class MaterialProperty
		{
			public string name;
			public PropType type;

			// serialization..
			public Color colorValue;
			public Vector4 vectorValue;
			public float floatValue;
			public Texture textureValue;
		};
		[Serializable]
		public class MaterialSettings
		{
			public string shaderName;
			public Material material;
			/// <summary>
			/// The default of -1 keeps the material's own queue, because ApplyMaterialSettings only
			/// assigns values above zero.
			/// </summary>
			public int customRenderQueue = -1;

			public List <string> keywordsActive = new List<string>();

			public List <MaterialProperty> materialProperties;

		};

		public List <MaterialSettings> materialSettings;

	}

	public static class BundledPrefabMaterialSettingsExtensions
	{
		public static void ApplyMaterialSettings(this BundledPrefabMaterialSettings s, IShaderLibraryService shaderLib)
		{
			foreach (var s2 in s.materialSettings) {
				var m = s2.material;
				if (m == null) {
					// An entry without a material is logged and skipped, and the remaining entries
					// are still applied.
					Logger.Error ("Bad material settings on " + s.gameObject.name + ", shader should be " + s2.shaderName);
					continue;
				}

				m.shader = shaderLib.GetShader (s2.shaderName);

				if (s2.customRenderQueue > 0)
					m.renderQueue = s2.customRenderQueue;

				foreach (var prop in s2.materialProperties) {
					switch (prop.type) {
					case BundledPrefabMaterialSettings.PropType.Color:
						m.SetColor (prop.name, prop.colorValue);
						break;

					case BundledPrefabMaterialSettings.PropType.Float:
						m.SetFloat (prop.name, prop.floatValue);
						break;

					case BundledPrefabMaterialSettings.PropType.Texture:
						m.SetTexture (prop.name, prop.textureValue);
						break;

					// SetTextureOffset and SetTextureScale take a Vector2, so only the x and y of
					// vectorValue are used.
					case BundledPrefabMaterialSettings.PropType.TextureOffset:
						m.SetTextureOffset (prop.name, prop.vectorValue);
						break;
					case BundledPrefabMaterialSettings.PropType.TextureScale:
						m.SetTextureScale (prop.name, prop.vectorValue);
						break;
					case BundledPrefabMaterialSettings.PropType.Vector:
						m.SetVector (prop.name, prop.vectorValue);
						break;

					}
				}

				// Keywords are only enabled, never disabled, so keywords that are already on the
				// material stay active.
				foreach (var k in s2.keywordsActive)
					m.EnableKeyword (k);
			}		

		}
	}

}
