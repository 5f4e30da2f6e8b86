/*
 * Holds a unit prefab's settings groups, such as the movement settings read by UnitMovementView.
 * When the object is selected, it draws the visual bounding box as a yellow wire cube in the
 * editor.
 */
using UnityEngine;

namespace RalveZa {
	public class UnitPrefabSettings : MonoBehaviour {

		public UnitVisualSettingsVO visualSettings;
		public UnitMovementSettingsVO movementSettings;
		public UnitAttackSettingsVO attackSettings;
		public UnitDeathSettingsVO deathSettings;
		public UnitEffectSettingsVO effectSettings;

		public bool isInitialized{ get; set; }

		private void OnDrawGizmosSelected() {
			// With the local-to-world matrix set, the box center and size are in local space and
			// follow the object's position, rotation and scale.
			Gizmos.matrix = transform.localToWorldMatrix;
			Gizmos.color = Color.yellow;
			Gizmos.DrawWireCube(visualSettings.boundingBox.center, visualSettings.boundingBox.size);
		}
	}
}
