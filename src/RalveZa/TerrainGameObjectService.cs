/*
 * Creates a destroyed-building object for a terrain model at the world position of its tile, under
 * the terrain container, turned randomly about the vertical axis, and registers it.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa
{
  public class TerrainGameObjectService : BaseTerrainGameObjectService <TerrainModel>
  {
    public GameObject destroyedBuildingPrefab;
    public Transform terrainContainer;

    [Inject]
    public IMatchGridService gridService { get; set; }

    public override IEnumerator CreateNewGameObject(CreateGameObjectRequest <TerrainModel> request)
    {
      GameObject go = Object.Instantiate(destroyedBuildingPrefab) as GameObject;

      go.SetActive(request.initialVisibility);
      go.transform.position = gridService.TileToWorld(request.modelInstance.currentTile.position);
      go.transform.parent = terrainContainer;
      // Random.Range with int arguments excludes the maximum, so the angle is a whole number from
      // 0 to 359 degrees.
      go.transform.Rotate(Vector3.up, Random.Range(0, 360));
      request.createdGameObject = go;

      AddGameObject(request.modelInstance, request.createdGameObject);

      yield break;
    }
  }
}
