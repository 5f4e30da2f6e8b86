/*
 * Keeps a copy of the scene's fog and ambient light settings. The copy is written back to
 * RenderSettings each time the component is enabled, including in edit mode, and
 * GetSettingsFromScene copies the settings in the other direction.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace RalveZa
{
	[ExecuteInEditMode]
	public class PrefabSceneRenderSettings : MonoBehaviour
	{
		// constant for detecting new unset values :-/
		const float DEFAULT_VALUE_NEW_SCRIPT_DETECTION_HACK = -0.0981243f;

		public bool fogEnabled;
		public Color fogColor;
		public FogMode fogMode;
		public float fogDensity;
		public float fogStartDistance;
		/// <summary>
		/// Only this field starts at the sentinel value; the other fields start at their type
		/// defaults.
		/// </summary>
		public float fogEndDistance = DEFAULT_VALUE_NEW_SCRIPT_DETECTION_HACK;
		public Color ambientLight;

		private void OnEnable()
		{
			// Enabling overwrites whatever fog and ambient values the scene already has, so when
			// capturing, call GetSettingsFromScene before the component is next enabled.
			UpdateSceneFromSettings ();
		}

		public void GetSettingsFromScene()
		{
			fogEnabled = RenderSettings.fog;
			fogColor = RenderSettings.fogColor;
			fogMode = RenderSettings.fogMode;
			fogDensity = RenderSettings.fogDensity;
			fogStartDistance = RenderSettings.fogStartDistance;
			fogEndDistance = RenderSettings.fogEndDistance;
			ambientLight = RenderSettings.ambientLight;
		}
		
		public void UpdateSceneFromSettings()
		{
			RenderSettings.fog = fogEnabled;
			RenderSettings.fogColor = fogColor;
			RenderSettings.fogMode = fogMode;
			RenderSettings.fogDensity = fogDensity;
			RenderSettings.fogStartDistance = fogStartDistance;
			RenderSettings.fogEndDistance = fogEndDistance;
			RenderSettings.ambientLight = ambientLight;
		}
	}
}
