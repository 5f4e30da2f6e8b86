/*
 * While enabled, makes the unit standing on this highlight's tile follow the unitHandle transform.
 * OnEnable starts a coroutine that derives the tile from this object's local position and finds
 * the unit's game object, or failing that, the building linked to the unit. Update then copies
 * unitHandle's position onto it each frame, and OnDisable drops it back to height zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
  public class TileElevatedHighlightView : View
  {
    public Transform unitHandle;

    private Transform unitTransform;

    [Inject]
    public ICurrentMatchService currentMatchService { get; set; }

    [Inject]
    public IGameObjectService<UnitModel> unitViewService { get; set; }

    [Inject]
    public IGameObjectService<BuildingModel> buildingGameObjectService { get; set; }

    void OnEnable()
    {
      unitTransform = null;
      StartCoroutine(FindUnit());
    }

    IEnumerator FindUnit()
    {
      // Wait for Strange Framework to update so currentMatchService gets injected
      yield return null;

      // Keep waiting until currentMatchService is not null
      while (currentMatchService == null)
      {
        yield return null;
      }

      MapModel map = currentMatchService.currentMatch.map;
      // Local x minus 0.5 gives the column, and negated z plus 0.5 gives the row: local (3.5, 0,
      // -2.5) maps to tile (3, 2).
      Point2 myPos = new Point2((int)(this.transform.localPosition.x - 0.5f),(int)(-(this.transform.localPosition.z + 0.5f)));
      TileModel tile = map.grid.GetTileAt(myPos);

      if (tile.unit != null)
      {
        UnitModel myUnit = tile.unit;
        GameObject unitGameObject = unitViewService.GetGameObject(myUnit);

        if (unitGameObject != null)
        {
          unitTransform = unitGameObject.transform;
        }
        // No unit view, so check for a building tied to this unit
        else
        {
          var players = currentMatchService.currentMatch.state.playerStates;
            
          foreach (PlayerStateModel playerModel in players)
          {
            var playerBuildings = playerModel.buildings;
            foreach( BuildingModel building in playerBuildings )
            {
              // When several buildings match, the last one that has a game object is used.
              if (building.associatedUnitBuilding.uid == tile.unit.uid)
              {
                GameObject HqGameObject = buildingGameObjectService.GetGameObject(building);
                if (HqGameObject != null)
                {
                  unitTransform = HqGameObject.transform;
                }
              }
            }
          }
        }
      }
    }

    void Update()
    {
      if (unitTransform != null)
      {
        unitTransform.position = unitHandle.position;
      }
    }

    private void OnDisable()
    {
      if (unitTransform != null)
      {
        // Only the height is reset; x and z keep the last handle position.
        unitTransform.position = new Vector3(unitTransform.position.x, 0f, unitTransform.position.z);
      }
    }
  }
}
