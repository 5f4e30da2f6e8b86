using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
	/// <summary>
	///     Generic GameObject Service for all board objects and projectiles
	/// </summary>
	public interface IGameObjectService<T>
	{
		/// <summary>
		/// Returns IEnumerator, so the work proceeds as the caller iterates it, typically through
		/// StartCoroutine. Clear and DestroyGameObjectCoroutine behave the same way.
		/// </summary>
		IEnumerator CreateNewGameObject(CreateGameObjectRequest<T> request);
		GameObject AddGameObject(T key, GameObject gameObjectToAdd);
		GameObject GetGameObject(T key, bool noWarning = false);
		GameObject[] GetAllGameObjects();
		void DestroyGameObject(T key);
		IEnumerator DestroyGameObjectCoroutine(T key);
		void Init();
		IEnumerator Clear();
	}
}
