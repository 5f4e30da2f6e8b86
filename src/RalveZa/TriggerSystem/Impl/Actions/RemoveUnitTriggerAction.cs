/*
 * Removes a unit from its owner and then from the scene, optionally animating it first along a
 * path of tile offsets. Offsets become tile positions, those become world-space spline points
 * smoothed into a curve for the unit's movement view, and the GameObject is destroyed only after
 * that movement completes.
 */
namespace RalveZa.TriggerSystem.Impl.Actions
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using RalveZa.TriggerSystem.Bridge;
    using UnityEngine;
    using Logger = RalveZa.Logger;
    
    [TriggerAction("RemoveUnitTriggerAction", "Remove unit", "Unit", "Removes a unit.", "    Remove unit ({0}), move unit with path ({1}) before removing.")]
    public class RemoveUnitTriggerAction : TriggerAction
    {
        [TriggerParam(0, "Unit")] private UnitModel unit { get { return GetParamValue<UnitModel>(0); } }
        [TriggerParam(1, "Movement path")] private string movePath { get { return GetParamValue<string>(1); } }
        
        [Inject] public IGameObjectService<UnitModel> unitGameObjectService { get; set; }
        [Inject] public IMatchGridService matchGridService { get; set; }
        [Inject] public ICurrentMatchService currentMatchService { get; set; }
        
        public override IEnumerator Execute()
        {
            // Read once into a local so every step uses the same model, because the parameter
            // property calls GetParamValue on each access.
            UnitModel storeUnitModel = unit;
            storeUnitModel.owner.DestroyUnit(storeUnitModel);
            
            TileModel currentTile = storeUnitModel.currentTile;
            List<Point2> positions = new List<Point2>();

            if (!string.IsNullOrEmpty(movePath))
            {
                // Add starting pos
                positions.Add(new Point2(currentTile.position.x, currentTile.position.y));
                try
                {
                    // The path is comma-separated integers taken in pairs as x and y offsets from
                    // the current tile: "1,0,1,1" from tile (4,2) adds (5,2) and (5,3). A
                    // non-integer or an odd count throws, which is caught and logged, keeping the
                    // positions added before the throw.
                    List<int> movePathDiffs = movePath.Split(',').Select(int.Parse).ToList();
                    if (movePathDiffs != null)
                    {
                        for (int i = 0; i < movePathDiffs.Count; i = i + 2)
                        {
                            positions.Add(new Point2(currentTile.position.x + movePathDiffs[i], currentTile.position.y + movePathDiffs[i + 1]));
                        }
                    }
                }
                catch (System.Exception e)
                {
                    Logger.Error("Could not convert move path string! : " + e.ToString());
                }
            }

            // Move unit.
            if (positions.Count > 1)
            {
                // Reached only with at least two positions, so an empty path, or a parse failure
                // before any offset was added, skips straight to destroying the GameObject.
                NURBSpline positionWSpline = new NURBSpline(3);
                positionWSpline.AppendPoint(matchGridService.TileToWorld(positions[0], storeUnitModel.movementTypeFlag));
                Vector3 currTilePos = Vector3.zero;
                // For tiles A, B and C the spline points are A, (A+B)/2, (B+C)/2 and C: midpoints
                // in between, with the exact start and end tiles at the ends.
                for (int i = 1; i < positions.Count; i++)
                {
                    Vector3 prevTilePos = matchGridService.TileToWorld(positions[i - 1], storeUnitModel.movementTypeFlag);
                    currTilePos = matchGridService.TileToWorld(positions[i], storeUnitModel.movementTypeFlag);
                    positionWSpline.AppendPoint(((prevTilePos + currTilePos)/2.0f));
                }
                positionWSpline.AppendPoint(currTilePos);

                UniformPolyCurve unitPath = new UniformPolyCurve(positionWSpline, 8, 0.05f);
                GameObject unitGo = unitGameObjectService.GetGameObject((UnitModel)storeUnitModel);  //It's actually gameobject of UnitModel, no need to check if it actually is one.
                UnitMovementView.UnitMovementData movementData = new UnitMovementView.UnitMovementData{movementPolyCurve = unitPath, followPath = null, moveCamera = false};
                UnitMovementView movementView = unitGo.GetComponent<UnitMovementView>();
                // Yielding the nested coroutine keeps this action running until the movement view
                // finishes the path.
                yield return StartCoroutine(movementView.MoveAlongPathCoroutine(movementData));
            }
            
            unitGameObjectService.DestroyGameObject(storeUnitModel);
            storeUnitModel = null;
            yield break;
        }
    }
}
