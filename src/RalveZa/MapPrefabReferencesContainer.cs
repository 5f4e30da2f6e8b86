using UnityEngine;

namespace RalveZa
{
	/// <summary>
	/// The parts of a map prefab that the match reaches for: its lighting.
	/// </summary>
	public class MapPrefabReferencesContainer : MonoBehaviour
	{
		public GameObject mapLighting;
	}
}
