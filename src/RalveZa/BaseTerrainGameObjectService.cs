/*
 * Base for terrain-style object services: subclasses supply the creation coroutine, and before an
 * object is destroyed each of its direct children is deactivated.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa
{
  public abstract class BaseTerrainGameObjectService <T> : GameObjectService <T>
  {
    public MatchSceneView matchSceneView;

    public abstract override IEnumerator CreateNewGameObject(CreateGameObjectRequest <T> request);

    protected override void PrepareForDestruction(T key, GameObject objToDestroy)
    {
      foreach (Transform cosmeticOption in objToDestroy.transform)
      {
        cosmeticOption.gameObject.SetActive(false);
      }
    }
  }
}
