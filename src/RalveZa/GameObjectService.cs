/*
 * Keeps a table from model keys to Unity game objects, which concrete subclasses build, and tears
 * the objects down in two stages. Destroying a key removes its record at once, then hides,
 * deactivates and queues its object. A coroutine started in Awake destroys the queued objects one
 * at a time, one every three frames. Awake must run before any other member is used, because it
 * creates both collections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace RalveZa
{
	public abstract class GameObjectService<T> : MonoBehaviour, IGameObjectService<T>
	{
		protected Dictionary<T, GameObject> gameObjects;
		private Queue<GameObject> deleteQueue;

		protected GameObjectService()
		{
			
		}

		protected virtual void Awake()
		{
			gameObjects = new Dictionary<T, GameObject>();
			deleteQueue = new Queue<GameObject>();
			StartCoroutine (DeleteCoroutine ());
		}

		public virtual void Init()
		{

		}

		/// <summary>
		/// Each DestroyGameObject call runs its coroutine to the end at once because the coroutine
		/// never yields a value, so every record is already gone before gameObjects.Clear runs. The
		/// wait then grows with the live objects: four non-null entries give 2 seconds.
		/// </summary>
		public virtual IEnumerator Clear()
		{
			List<T> allKeys = new List<T>(gameObjects.Keys);
			GameObject[] allGameObject = gameObjects.Values.ToArray ();

			foreach(T key in allKeys)
			{
				DestroyGameObject (key);
			}

			gameObjects.Clear ();

			int numObjects = allGameObject.Where (g => g != null).Count ();
			if (numObjects == 0)
				yield break;

			yield return new WaitForSeconds (0.5f * numObjects);
		}

		public abstract IEnumerator CreateNewGameObject(CreateGameObjectRequest<T> request);
		public virtual GameObject AddGameObject(T key, GameObject gameObjectToAdd)
		{
			// An existing entry for the key is overwritten, and the earlier object is neither
			// destroyed nor queued.
			gameObjects [key] = gameObjectToAdd;

			return gameObjectToAdd;
		}

		public virtual GameObject GetGameObject(T key, bool noWarning = false)
		{
			if (key == null)
			{
				Logger.Error ("Null is not an option for key.");
				return null;
			}

			GameObject result = null;
			if (!gameObjects.TryGetValue (key, out result))
			{
				if (!noWarning) {
					Logger.Warn ("No record for '" + key + "'");
				}
				return null;
			}

			// Unity's equality also reports destroyed objects as null, so a record whose object
			// was destroyed elsewhere ends up here.
			if (result == null)
			{
				Logger.Error ("The game object at key : " + key + " is null");
				return null;
			}
			
			return result;
		}

		public virtual GameObject[] GetAllGameObjects()
		{
			return gameObjects.Values.ToArray ();
		}

		public void DestroyGameObject(T key)
		{
			StartCoroutine (DestroyGameObjectCoroutine (key));
		}

		public virtual IEnumerator DestroyGameObjectCoroutine(T key)
		{

			if (key == null)
			{
				Logger.Error ("Key cannot be null when attempting to destroy associated game object.");
				yield break;
			}

			if (!gameObjects.ContainsKey (key))
			{
				Logger.Error ("No record of '" + key + "' to destroy.");
				yield break;
			}

			GameObject goToDestroy = gameObjects[key];
			gameObjects.Remove (key);

			if (goToDestroy != null)
			{
				PrepareForDestruction (key, goToDestroy);
				deleteQueue.Enqueue (goToDestroy);
			}
		}

		protected virtual void PrepareForDestruction(T key, GameObject goToDestroy)
		{
			goToDestroy.transform.position = new Vector3(5000,5000,5000);
			goToDestroy.SetActive (false);

		}

		private IEnumerator DeleteCoroutine()
		{
			while (true)
			{
				if (deleteQueue.Count > 0)
				{
					var obj = deleteQueue.Dequeue ();
					Destroy (obj);
				}

				yield return null;
				yield return null;
				yield return null;
			}
		}
	}
}
