/*
 * Defines loading, instancing and destroying unit prefabs by visual id through coroutines. It also
 * preloads component and loot prefabs, which have their own getters by visual id.
 */
using UnityEngine;
using System.Collections;


namespace RalveZa
{
	public interface IUnitPrefabService
	{
		IEnumerator LoadUnitPrefabCoroutine( string unitVisualId );
		GameObject CreateUnitInstance( string unitVisualId, Transform parentTo );
		bool IsUnitPrefabLoaded( string unitVisualId );
		void DestroyUnit( GameObject unit );
		void ClearUnits();


        // Pre-load Components
		IEnumerator PreLoadComponent (string visualId);
		/// <summary>
		/// Runs as a coroutine, taking the unit's game object, its view and the component model.
		/// </summary>
		IEnumerator AddVisalComponent( GameObject unitGO, UnitView unitView, ComponentModel component );
		GameObject GetComponentPrefab( string visualId );

		// Hack to set up a visual effect in challenge map batch
		IEnumerator PreLoadLoot( string visualId );
		GameObject GetLootPrefab( string visualId );
	}
}
