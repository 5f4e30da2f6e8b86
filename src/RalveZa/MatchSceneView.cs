using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	/// <summary>
	/// The match scene's board: it holds the loaded map, its lighting and its visual settings.
	/// </summary>
	public class MatchSceneView : View
	{
		public GameObject mapPrefabInstance { get; private set; }
		public GameObject mapLighting { get; private set; }
		public MapPrefabVisualSettings mapPrefabVisualSettings { get; private set; }

		/// <summary>
		/// The map loaded from its bundle becomes this scene's board.
		/// </summary>
		public void SetMapGameObject(GameObject map)
		{
			if (mapPrefabInstance != null && mapPrefabInstance != map)
			{
				Destroy(mapPrefabInstance);
			}
			mapPrefabInstance = map;
			map.transform.SetParent(transform, false);
			mapLighting = map.GetComponent<MapPrefabReferencesContainer>().mapLighting;
			mapPrefabVisualSettings = map.GetComponent<MapPrefabVisualSettings>();
		}

		/// <summary>
		/// Shows the board with its lighting and look.
		/// </summary>
		public void InitMap()
		{
			if (mapPrefabInstance == null)
			{
				return;
			}
			mapPrefabInstance.SetActive(true);
			mapLighting.SetActive(true);
			mapPrefabVisualSettings.Apply();
		}
	}
}
