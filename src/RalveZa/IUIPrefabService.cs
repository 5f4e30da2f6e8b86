/*
 * Defines loading and instancing UI prefabs by view id. A default database loads through a promise
 * and a coroutine loads each view's prefab. Instances are created under a parent transform,
 * optionally returning a component. The service also registers root and main views, lists
 * persistent views, and loads prefabs into a marker given by id or by object.
 */
using System.Collections;
using System.Collections.Generic;
using strange.extensions.promise.impl;
using UnityEngine;

namespace RalveZa
{
	public interface IUIPrefabService
	{
		Promise<UIPrefabDataBase> LoadDefaultDatabase();
		IEnumerator LoadUIPrefabCoroutine( string viewId );
		GameObject CreateUIInstance( string viewId, Transform parentTo );
		T CreateUIInstanceComponent<T>( string viewId, Transform parentTo ) where T : UnityEngine.Component;
		T GetViewById<T>( ViewId viewId ) where T : Component;
		T GetViewByName<T>( string viewName ) where T : Component;
		bool IsUIGameObjectLoaded( string viewId );
		void  DestroyUIView( GameObject uiView );
		void ClearUIViews();
		UIViewControllerMetaData AddRootView( Component root );
		UIViewControllerMetaData AddMainView( Component mainView );
		List<UIViewControllerMetaData> PersistentViews();
		Promise<GameObject> LoadUIPrefabIntoMarker (string localPath, string markerId, bool clearMarker);
		Promise<GameObject> LoadUIPrefabIntoMarkerWithGameObject(string localPath, GameObject marker, bool clearMarker);

    }
}
