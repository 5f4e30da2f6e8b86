/*
 * Moves an attacked unit after each hit. ApplyDisplacement is reached through
 * OnPostAttackPerTarget; it skips buildings and warden-protected targets, then picks one of three
 * moves from the configured flags. A collision push steps the target tile by tile along the
 * attacker-to-target line. A teleport pulls the target onto the free tile nearest the attacker via
 * CalcTeleportDisplacement, and a swap trades the two units' places using the same search. Each
 * move rewrites both the unit's currentTile and the tiles' unit back-references, fills a
 * DisplacementComponentResult with source and destination tile uids, and reports a distance to the
 * match tracking service.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using RalveZa;
using UnityEngine;

namespace RalveZa
{
	public class DisplacementComponentModel : ComponentModel, IPerAttackComponentModel
	{
		private int maxDistance;
		
		public DisplacementComponentModel(DisplacementComponentVO vo) : base(vo)
		{
			this.distance = vo.distance;
			// A negative distance only flips direction, so the magnitude is kept; e.g. distance -3
			// gives maxDistance 3, which is passed to the tracking service on every displacement.
			this.maxDistance = (distance < 0) ? -distance : distance;
			this.stopOnCollision = vo.stop_on_collision;
			this.swapPosition = vo.swap_position;
		}

		/// <summary>
		/// Signed range in tiles: in collision mode a positive value pushes the target away from
		/// the attacker and a negative one pulls it toward the attacker; the teleport search uses
		/// the absolute value as a Manhattan range.
		/// </summary>
		public int distance { get; private set; }
		public bool stopOnCollision { get; private set; }
		public bool swapPosition { get; private set; }

		public override void AttachToUnit(UnitModel unit)
		{
			base.AttachToUnit(unit);

			// A visual id already set is kept. Here swap is tested before collision, whereas
			// ApplyDisplacement tests collision first, so with both flags set the visual is the
			// swap one while the move is a collision push.
			if (string.IsNullOrEmpty(visualId))
			{
				if (swapPosition)
				{
					visualId = "alien_mystic_displacement_component";
				}
				else if (stopOnCollision)
				{
					visualId = "knockback_displacement_component";
				}
				else
				{
					visualId = "magician_displacement_component";
				}
			}
		}

		public ComponentResult OnPostAttackPerTarget(UnitModel sourceUnit, UnitModel targetUnit, bool isCounterAttack, bool isPreview)
		{
			// Buildings are never displaced; null means there is no result to record.
			if (targetUnit.isBuilding)
			{
				return null;
			}
			return ApplyDisplacement(sourceUnit, targetUnit, isCounterAttack, isPreview);
		}

		public ComponentResult OnPostAttackOnTarget(UnitModel attackingUnit, UnitModel targetUnit, bool isCounterAttack, bool isPreview)
		{
			// Displacement acts only through the attacker-side per-target hook, so this
			// target-side hook contributes nothing.
			return null;
		}

		private DisplacementComponentResult ApplyDisplacement(UnitModel sourceUnit, UnitModel targetUnit,
			bool isCounterAttack, bool isPreview)
		{
			MatchModel match = BattleCoreInjections.singletons.match;
			UnitModel warden;
			// The target stays put both when some warden protects it and when it carries its own
			// warden component.
			if (WardenComponentModel.IsUnitProtectedByWarden(targetUnit, match, out warden) || targetUnit.GetComponent<WardenComponentModel>() != null)
			{
				return null;
			}
			
			// Collision is chosen over swap when both flags are set; teleport is the fallback when
			// neither is.
			if (stopOnCollision)
			{
				return ApplyCollisionDisplacement(sourceUnit, targetUnit, match, isPreview);
			}
			else if (swapPosition)
			{
				return ApplySwapDisplacement(sourceUnit, targetUnit, match.map.grid, isPreview);
			}
			else
			{
				return ApplyTeleportDisplacement(sourceUnit, targetUnit, match.map.grid, isPreview);
			}
		}

		private DisplacementComponentResult ApplyCollisionDisplacement(UnitModel sourceUnit, UnitModel targetUnit,  MatchModel match, bool isPreview)
		{
			if (targetUnit.isAlive == false)
			{
				return null;
			}
			
			var result = new DisplacementComponentResult();

			var fromPos = (Vector2) targetUnit.currentTile.position;
			var sourcePos = (Vector2) sourceUnit.currentTile.position;

			int actualDistance;
			Point2 normalizedDirectionVector;
			// Positive distance points from the attacker through the target, so the target is
			// pushed away; negative reverses the vector so the target is pulled toward the
			// attacker. The vector is normalised before it becomes a grid step.
			if (distance < 0) //if inverted distance - retreat
			{
				actualDistance = -distance;
				normalizedDirectionVector = new Point2((sourcePos - fromPos).normalized);
			}
			else
			{
				actualDistance = distance;
				normalizedDirectionVector = new Point2((fromPos - sourcePos).normalized);
			}

			var currentTargetTilePos = targetUnit.currentTile.position + normalizedDirectionVector;
			
			TileModel currTile = targetUnit.currentTile;
			// Walks one tile per iteration and stops at the first off-grid, impassable (cost -1)
			// or occupied tile, so currTile is the last free tile reached. If the first step is
			// blocked, the target stays where it is. Example: distance 2 with a step of (0,1) from
			// (2,4) tries (2,5), then (2,6).
			for (int i = 1; i <= actualDistance; i++)
			{
				var currTileCandidate = match.map.grid.GetTileAt(currentTargetTilePos);
				if (currTileCandidate == null)
				{
					BattleCoreLogger.Log("nextTile = NULL", BattleCoreLoggerType.Unknown);
					break;
				}
				var moveCost = currTileCandidate.fastMoveCostLookup[targetUnit.movementTypeHash];
				bool isUnitOnTile = currTileCandidate.unit != null;
				if (moveCost.movementCost == -1 || isUnitOnTile)
				{
					BattleCoreLogger.Log("Hit a Unit?", BattleCoreLoggerType.Unknown);
					break;
				}

				currTile = currTileCandidate;
				currentTargetTilePos += normalizedDirectionVector;
			}

			//Handle Moving Unit
			result.srcTileUid = targetUnit.currentTile.uid;
			// The old tile is cleared before the new one is claimed, so when currTile is still the
			// original tile the unit ends up back on it.
			targetUnit.currentTile.unit = null;
			targetUnit.currentTile = currTile;
			targetUnit.currentTile.unit = targetUnit;
			result.dstTileUid = targetUnit.currentTile.uid;
			result.targetUnit = targetUnit;

			// Distance actually travelled, truncated to an int; e.g. a straight two-tile push
			// gives 2, and 2.83 would give 2.
			var dist = (int) (Vector2.Distance(fromPos, (Vector2) currTile.position));
			
			// isPreview is only forwarded here; the tile changes above are applied either way.
			BattleCoreInjections.singletons.matchTrackEventService.HandleDisplaceUnit(sourceUnit, dist, maxDistance, isPreview);
			
			return result;
		}

		public DisplacementComponentResult ApplyTeleportDisplacement(UnitModel sourceUnit, UnitModel targetUnit, GridModel grid, bool isPreview)
		{
			
			if (targetUnit.isAlive == false)
			{
				return null;
			}

			var result = new DisplacementComponentResult();

			// Positions are lifted to Vector3 with z = 0 for the ray maths in
			// CalcTeleportDisplacement.
			var sourcePos = new Vector3(sourceUnit.currentTile.position.x,sourceUnit.currentTile.position.y);
			var targetPos = new Vector3(targetUnit.currentTile.position.x,targetUnit.currentTile.position.y);

			// Searching from the attacker toward the target yields the valid tile nearest the
			// attacker on that line. When no tile qualifies, the target's own tile is returned.
			var currTile = CalcTeleportDisplacement(sourcePos,targetPos,grid,targetUnit.movementTypeHash);

			//Handle Moving Unit
			result.srcTileUid = targetUnit.currentTile.uid;
			targetUnit.currentTile.unit = null;
			targetUnit.currentTile = currTile;
			targetUnit.currentTile.unit = targetUnit;
			result.dstTileUid = targetUnit.currentTile.uid;
			result.targetUnit = targetUnit;
			
			// Unlike the collision push, this reports the attacker-to-target separation before the
			// move, not the distance the target travelled.
			var dist = (int) (Vector2.Distance(targetPos, sourcePos));
			BattleCoreInjections.singletons.matchTrackEventService.HandleDisplaceUnit(sourceUnit, dist, maxDistance, isPreview);
			
			return result;
		}

		
		
		public DisplacementComponentResult ApplySwapDisplacement(UnitModel sourceUnit, UnitModel targetUnit, GridModel grid, bool isPreview)
		{
			// Nothing happens only when both units are dead; a dead target still lets the attacker
			// move.
			if (sourceUnit.isAlive == false && targetUnit.isAlive == false)
			{
				return null;
			}
			
			var result = new DisplacementComponentResult();

			//Check for Air
			if ((!sourceUnit.movementTypeFlag.Equals(UnitMovementType.Air) &&
			     targetUnit.currentTile.terrain.type.Equals("sea")) ||
			    (!targetUnit.movementTypeFlag.Equals(UnitMovementType.Air) &&
			     sourceUnit.currentTile.terrain.type.Equals("sea")))
			{
				// Reached when a unit whose flag is not exactly Air would land on sea. The result
				// names both tiles, but nothing moves and no tracking event is sent. Equals
				// compares the whole flag value, so a unit with Air plus another flag does not
				// count as Air here.
				result.targetUnit = targetUnit;
				result.dstTileUid = sourceUnit.currentTile.uid;
				result.srcTileUid = targetUnit.currentTile.uid;
				return result;
			}

			var sourcePos = new Vector3(sourceUnit.currentTile.position.x,sourceUnit.currentTile.position.y);
			var targetPos = new Vector3(targetUnit.currentTile.position.x,targetUnit.currentTile.position.y);

			//Handle Moving Targeted unit
			if (targetUnit.isAlive)
			{
				// The target takes the attacker's tile. Setting that tile's unit to the target
				// replaces the attacker there, so the attacker's old tile needs no separate
				// clearing.
				result.srcTileUid = sourceUnit.currentTile.uid;

				targetUnit.currentTile.unit = null;
				targetUnit.currentTile = sourceUnit.currentTile;
				targetUnit.currentTile.unit = targetUnit;
			}
			else
			{
				// With a dead target both tiles are vacated, leaving the attacker to be placed by
				// the search below.
				targetUnit.currentTile.unit = null;
				result.srcTileUid = sourceUnit.currentTile.uid;
				sourceUnit.currentTile.unit = null;
			}

			//Handle Teleport Source Unit
			var currTile = CalcTeleportDisplacement(targetPos,sourcePos,grid,sourceUnit.movementTypeHash);
			// The search runs from the target's old position toward the attacker's old position.
			// The target's old tile is now empty, so it is a zero-distance candidate, and the
			// attacker lands there when that tile is passable for it and within range.
			sourceUnit.currentTile = currTile;
			sourceUnit.currentTile.unit = sourceUnit;
			result.dstTileUid = sourceUnit.currentTile.uid;
			
			if (targetUnit != null)
			{
				result.targetUnit = targetUnit;
			}
			
			var dist = (int) (Vector2.Distance(targetPos, sourcePos));
			// Swap reports maxDistance - 1; e.g. distance 3 reports 2.
			BattleCoreInjections.singletons.matchTrackEventService.HandleDisplaceUnit(sourceUnit, dist, maxDistance-1, isPreview);

			return result;

		}

		/// <summary>
		/// Scans every integer point of the box spanned by the two positions. A point is kept if it
		/// is free and passable for movementTypeHash, lies less than one tile from the line through
		/// both positions, and is within |distance| Manhattan steps of targetLoc. Of these, the
		/// point nearest sourceLoc wins; targetLoc is the starting best, so it is returned when
		/// nothing is nearer. Example: source (0,0), target (0,3), distance 3: (0,0) is occupied,
		/// and (0,1) is free and 1 away, so its tile is returned.
		/// </summary>
		public TileModel CalcTeleportDisplacement(Vector3 sourceLoc, Vector3 targetLoc, GridModel grid, int movementTypeHash)
		{
			Vector3 prevBestSpot = targetLoc;
			// This local shadows the property and holds the best distance so far; this.distance
			// below is still the configured range.
			float distance = (targetLoc - sourceLoc).magnitude;
			Ray ray = new Ray(sourceLoc, targetLoc - sourceLoc);
			
			float xmin = Mathf.Min(sourceLoc.x, targetLoc.x);
			float xmax = Mathf.Max(sourceLoc.x, targetLoc.x);
			float ymin = Mathf.Min(sourceLoc.y, targetLoc.y);
			float ymax = Mathf.Max(sourceLoc.y, targetLoc.y);
			
			for (float x = xmin; x <= xmax; x++)
			{
				for (float y = ymin; y <= ymax; y++)
				{
					Vector3 testPos = new Vector3(x, y);
					// Ray normalises its direction, so the cross-product magnitude is the
					// perpendicular distance from the line.
					float dstToRay =
						Vector3.Cross(ray.direction, testPos - ray.origin).magnitude; // If = 0, lies directly on ray
					if (IsTileValid(x,y,grid,movementTypeHash) && dstToRay < 1f && DistanceBetweenTiles(targetLoc,testPos) <= Mathf.Abs(this.distance))
					{
						float newDistanceBetweenSources = (testPos - sourceLoc).magnitude;
						if (newDistanceBetweenSources < distance) // point is closer
						{
							prevBestSpot = testPos;
							distance = newDistanceBetweenSources;
						}
						// if equally close, use checkerboard pattern to decide which one is the "main" one
						else if ((newDistanceBetweenSources - distance) < 0.01f && ((testPos.x + testPos.y) % 2f) > 0.1f)
						{
							// A tie within 0.01 replaces the best only when x + y is odd, giving a
							// fixed checkerboard preference.
							prevBestSpot = testPos;
							distance = newDistanceBetweenSources;
						}
					}
				}
			}
			// Coordinates are truncated to ints for the tile lookup.
			return grid.GetTileAt((int)prevBestSpot.x, (int)prevBestSpot.y);
		}

		private float DistanceBetweenTiles(Vector3 from, Vector3 to)
		{
			// Manhattan distance; e.g. (0,1) to (0,3) is 2.
			return Mathf.Abs(from.x - to.x) + Mathf.Abs(from.y - to.y);
		}

		/// <summary>
		/// A tile qualifies only when no unit stands on it and its movement cost for this hash is
		/// not -1.
		/// </summary>
		bool IsTileValid(float x, float y, GridModel grid, int movementTypeHash)
		{
			TileModel targetTile = grid.GetTileAt((int)x, (int)y);
			if (targetTile.unit != null)
			{
				return false;
			}
			var moveCost = targetTile.fastMoveCostLookup[movementTypeHash];
			if (moveCost.movementCost == -1)
			{
				return false;
			}

			return true;
		}
		
	}
}
