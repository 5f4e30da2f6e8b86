/*
 * Previews a selected unit's move before it is committed as a command. A path comes from the
 * pathfinder, or from the unit's deploy component in deploy mode, and its end tile is checked. The
 * path is then stored and drawn through signals, the real unit walks or snaps along it, and a
 * translucent frozen copy (the ghost) is placed at the destination. unitInTempLocation records
 * which unit was moved for preview, and CleanUp, ShowBestAttackPath and ResetMovementPreview send
 * it back through the ResetPosition coroutine. CleanUp skips this once SetMovementToCommand has
 * set isCommandSet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace RalveZa.EntitySelectionSystem
{
	public class MovementPathManager : MoveOrActionManager
	{
		[Inject] public ISwfPathfinder 						pathFinder							{ get; set; }
		[Inject] public IUnitIndicatorsService				unitIndicatorsService				{ get; set; }
		[Inject] public UpdateMovementConfirmIndicatorSignal 	updateMovementConfirmIndicatorSignal{ get; set; }
		[Inject] public UpdateMovementPathSignal 			updateMovementPathSignal			{ get; set; }
		[Inject] public ClearMovementPathSignal				clearMovementPathSignal				{ get; set; }
		[Inject] public ShowUnitInfoForTileSignal			showUnitInfoForTile					{ get; set; }
		[Inject] public IGameObjectService<UnitModel>		unitViewService						{ get; set; }
		[Inject] public IShaderLibraryService				shaderLibrary						{ get; set; }
		[Inject] public IMatchGridService					gridService							{ get; set; }
		[Inject] public ICurrentMatchService				currentMatchService					{ get; set; }
		
		/// <summary>
		/// Path last stored by SetMovementPath; ClearMovementPath sets it to null, and
		/// SetMovementToCommand reads its tile uids.
		/// </summary>
		public SwfPath moveAndActionPath;
		/// <summary>
		/// Set by SetMovementToCommand outside Senso deploy so CleanUp keeps the ghost and the
		/// unit's previewed position; CleanUp resets it at its end.
		/// </summary>
		private bool isCommandSet;
		
		/// <summary>
		/// Unit currently displaced for preview; set as the last step of SetMovementPath(path,
		/// unit) and cleared by ResetTempData only when the same unit is passed.
		/// </summary>
		private UnitModel unitInTempLocation;

		/// <summary>
		/// Captured on the first SetMovementPath of a preview; hasRotationToReturnTo blocks later
		/// calls from overwriting it with a mid-preview rotation.
		/// </summary>
		private Quaternion unitInitialRotation;
		private bool hasRotationToReturnTo;

		/// <summary>
		/// At most one ghost exists, because CreateMovementGhost calls DeleteGhost before
		/// instantiating a new one.
		/// </summary>
		private GameObject ghostGo;

		#region Public Methods
		
		/************************************************
		 *  Teardown public methods
		 ************************************************/
		public void ResetTempData(UnitModel unit)
		{
			if (unit == unitInTempLocation)
			{
				unitInTempLocation = null;
			}
		}
		
		public override void CleanUp()
		{
			// The base cleanup runs first, then the drawn path and the blackboard location are
			// reverted whether or not a command was set.
			base.CleanUp();
			
			ClearMovementPath();
			
			if (!isCommandSet)
			{
				DeleteGhost();
			}
			
			if (unitInTempLocation != null && !isCommandSet)
			{
				GameObject unitGo = unitViewService.GetGameObject(unitInTempLocation);
				
				if (unitGo != null)
				{
					// The unit is moved back over frames by the coroutine; if it has no view, only
					// the temp reference is dropped so nothing points at a missing object.
					StartCoroutine(ResetPosition(unitInTempLocation, unitGo));
				} else
				{
					ResetTempData(unitInTempLocation);
				}
			}
			
			// Cleared last so the next selection starts uncommitted.
			isCommandSet = false;
		}

		private IEnumerator ResetPosition(UnitModel unit, GameObject unitGo, TileModel tile = null)
		{
			if (tile == null)
			{
				// With no tile given, the unit returns to its model tile, which the preview does
				// not change; every caller that omits the tile passes unitInTempLocation as the
				// unit.
				tile = unitInTempLocation.currentTile;
			}

			UnitMovementView movementView = unitGo.GetComponent<UnitMovementView> ();

			//If tile is not null (move unit to tile) else (just restore original position)
			if (tile != null) 
			{
				
				UnitMovementType moveType = unit.movementTypeFlag;
				movementView.Interrupt ();
				// The movement view is interrupted, then one frame passes before the position is
				// written directly.
				yield return null;

				Vector3 newPosition = gridService.TileToWorld (tile.position, moveType);
				// Entrenchment is cleared only when the unit actually moves by more than 0.1 world
				// units, so a snap onto its own tile keeps it.
				if ((unitGo.transform.position - newPosition).magnitude > 0.1f) 
				{
					UnitView unitView = unitGo.GetComponent<UnitView> ();
					unitView.SetEntrenchedState (false);
				}
				unitGo.transform.position = newPosition;
			}

			// Units of class SENSO_KILLSTREAK keep their current rotation; all others get the
			// rotation saved at preview start.
			if (unit.unitClass != "SENSO_KILLSTREAK" && hasRotationToReturnTo)
			{
				unitGo.transform.rotation = unitInitialRotation;
			}
			
			hasRotationToReturnTo = false;

			// The ready indicator, switched off when the path was set, is restored from canMove
			// unless a unit preview is running.
			if (!blackboard.isUnitBeingPreviewed)
			{
				unitIndicatorsService.SetUnitReadyState(unit, unit.canMove());
			}
			ResetTempData(unit);
		}
		
		/************************************************
		 *  Set Path public methods
		 ************************************************/
		public bool SetMovementPath(TileModel origin, TileModel goal, UnitModel unit)
		{
			// While dragging this reports success and changes nothing.
			if (blackboard.dragCurrentlyActive)
			{
				//update move to command and BAIL since we just update during drag
				return true;
			}

			GameObject unitGo = unitViewService.GetGameObject(unit);
			
			if (unitGo != null && !hasRotationToReturnTo) 
			{
				unitInitialRotation = unitGo.transform.rotation;
				hasRotationToReturnTo = true;
			}

			unitIndicatorsService.SetUnitReadyState(unit, false);
			
			ClearMovementPath();

			SwfPath candidatePathToTargetUnit;
			bool pathIsValid;
			if (blackboard.isDeployMode)
			{
				var deployComponent = unit.GetComponent<UnitDeployComponentModel>();
				candidatePathToTargetUnit = deployComponent.DeployOn(currentMatchService.currentMatch, goal);
				pathIsValid = candidatePathToTargetUnit != null;
			}
			else
			{
				candidatePathToTargetUnit = pathFinder.FindSmartPath(origin, goal, unit, -1);
				// A path needs at least two tiles (start and one more) to count as a move; in
				// deploy mode any non-null path from the deploy component counts.
				pathIsValid = candidatePathToTargetUnit.isPathValid && candidatePathToTargetUnit.pathTiles.Count > 1;
			}



			return StoreIfValidPath(unit, candidatePathToTargetUnit, pathIsValid);
		}

		#region Attack Path
		/// <summary>
		/// Scans the unit's walkable tiles for the one nearest the unit that is free (or holds the
		/// unit itself), sits at exactly one of the attack ranges from the target, and can be
		/// reached. The strict &lt; keeps the first tile found on distance ties. It returns the
		/// walk path to that tile, or null when none qualifies; nothing is stored or drawn.
		/// </summary>
		public SwfPath GetBestAttackPath(UnitModel unit, TileModel targetTile, AttackComponentModel acm)
		{
			bool pathIsValid = true;
			SwfPath candidatePathToTargetUnit = null;

			int bestDistance = int.MaxValue;
			TileModel bestTile = null;
			
			Logger.Log ("GetBestAttackPath");
			
			//Loop through all walkable tiles and find a target tile closest to origin within attack range
			List<TileModel> adjacentTiles = unit.activeRange.walkableTiles;
			foreach (TileModel walkableTile in adjacentTiles)
			{
				int candidateDistance = walkableTile.Distance(unit.currentTile);

				if ((walkableTile.unit == null || walkableTile.unit == unit) && 
					candidateDistance < bestDistance && 
					SatisfiesMinimumRange (walkableTile, targetTile, acm) &&
					IsTileInAttackRange (walkableTile, targetTile, acm) &&
					pathFinder.FindSmartPath (unit.currentTile, walkableTile, unit).isPathValid) 
				{
					bestTile = walkableTile;
					bestDistance = candidateDistance;
				}
			}
			
			//if we've found a target tile to go to, but still need to get there using the nearest possible walkable tile
			if (bestTile != null)
			{
				SwfPath walkPath = pathFinder.FindSmartPath (unit.currentTile, bestTile, unit);

                if (walkPath.isPathValid) 
				{
					candidatePathToTargetUnit = walkPath;
					pathIsValid &= (candidatePathToTargetUnit.isPathValid && candidatePathToTargetUnit.pathTiles.Count > 1);
				}
			}

			return candidatePathToTargetUnit;
		}
		
		/// <summary>
		/// Returns true without moving when the target is already in attack distance of origin
		/// outside deploy mode. The ghost is removed and any previewed unit is walked back, since
		/// the unit can fire from where it stands.
		/// </summary>
		public bool ShowBestAttackPath(AttackComponentModel acm, TileModel origin, TileModel targetTile, UnitModel unit)
		{
			Logger.Log ("ShowBestAttackPath");
			if (blackboard.dragCurrentlyActive)
			{
				//update move to command and BAIL since we just update during drag
				return true;
			}
			
			ClearMovementPath();

			if (acm.IsTileInAttackDistance(origin, targetTile) && !blackboard.isDeployMode) 
			{
				DeleteGhost ();
				if (unitInTempLocation != null)
				{
					GameObject unitGameObject = unitViewService.GetGameObject(unitInTempLocation);
					if (unitGameObject != null)
					{
						StartCoroutine(ResetPosition(unitInTempLocation, unitGameObject));
					}
				}
				return true;
			}
			
			// Non-indirect attacks path straight to the target tile; indirect attacks use the same
			// nearest-firing-tile search as GetBestAttackPath, and the result goes through
			// StoreIfValidPath.
			if (!acm.IsIndirectAttack())
			{
				//since actions can't move
				return SetMovementPath(origin, targetTile, unit);
			}
			
			bool pathIsValid = true;
			SwfPath candidatePathToTargetUnit = null;
			
			//Loop through all walkable tiles and find a target tile closest to origin within attack range
			int bestDistance = int.MaxValue;
			TileModel bestTile = null;
			foreach (TileModel walkableTile in unit.activeRange.walkableTiles)
			{
				int candidateDistance = walkableTile.Distance(unit.currentTile);

				if ((walkableTile.unit == null || walkableTile.unit == unit) && 
					candidateDistance < bestDistance && 
				    SatisfiesMinimumRange (walkableTile, targetTile, acm) &&
				    IsTileInAttackRange (walkableTile, targetTile, acm) &&
				    pathFinder.FindSmartPath (unit.currentTile, walkableTile, unit).isPathValid) 
				{
					bestTile = walkableTile;
					bestDistance = candidateDistance;
				}
			}

			//if we've found a target tile to go to, but still need to get there using the nearest possible walkable tile
			if (bestTile != null)
			{
				SwfPath walkPath = pathFinder.FindSmartPath (unit.currentTile, bestTile, unit);

                if (walkPath.isPathValid) 
				{
					candidatePathToTargetUnit = walkPath;
					pathIsValid &= (candidatePathToTargetUnit.isPathValid && candidatePathToTargetUnit.pathTiles.Count > 1);
				}
			}

			return StoreIfValidPath(unit, candidatePathToTargetUnit, pathIsValid);
		}
		#endregion
		
       	/// <summary>
       	/// Returns false for a null path. An empty path is not stored and the incoming flag is
       	/// returned unchanged. Otherwise, outside deploy mode, the final tile must also pass
       	/// CanEndMovementOnTile, and the path is stored only when everything holds.
       	/// </summary>
       	private bool StoreIfValidPath(UnitModel unit, SwfPath candidatePathToTargetUnit, bool pathIsValid)
		{
			if (candidatePathToTargetUnit == null)
			{
				return false;
			}

			if (candidatePathToTargetUnit.pathTiles.Count > 0)
			{
				//VALIDATION CHECK for movePhase of end of path
				if(!blackboard.isDeployMode)
				{
					TileModel finalTile = candidatePathToTargetUnit.pathTiles.Last();

					pathIsValid &= unit.CanEndMovementOnTile(finalTile);
				}
				
				if (pathIsValid)
				{
					SetMovementPath(candidatePathToTargetUnit, unit);
				}
			}
			
			return pathIsValid;
		}
		
		/// <summary>
		/// A null unit falls back to the last previewed unit; with neither, nothing happens.
		/// </summary>
		public void SetMovementPath(SwfPath path, UnitModel unit = null)
		{
			if (unit == null)
			{
				if (unitInTempLocation != null)
				{
					unit = unitInTempLocation; //the last unit the path was laid for. we know the path isn't cleared...
				} else {
					return;
				}
			}
			

			//each unit keeps track of a path
			showUnitInfoForTile.Dispatch(unit, path.pathTiles.Last());
			
			this.moveAndActionPath = path;
			
			// The blackboard location is set to the destination here and reverted by
			// ClearMovementPath.
			blackboard.unitPathAndLocationManager.currentLocation = this.moveAndActionPath.pathTiles.Last ();

			// Outside deploy mode the displayed route is recomputed from the path's first to its
			// last tile; in deploy mode the given path is used as is.
			SwfPath displayPathForUI = blackboard.isDeployMode ? path : pathFinder.FindSmartPath (this.moveAndActionPath.pathTiles.First (), this.moveAndActionPath.pathTiles.Last (), unit);

			GameObject unitGo = unitViewService.GetGameObject(unit);

			if (unitGo == null) 
			{
				// Without a unit view the path is stored and the location set, but nothing is
				// drawn and unitInTempLocation is not updated.
				return;
			}
			
			UnitMovementView unitMovementView = unitGo.GetComponent<UnitMovementView>();

			DrawMovementPath(path.pathTiles);

			UnitMovementView.UnitMovementData unitMoveData = new UnitMovementView.UnitMovementData
			{
				followPath = displayPathForUI.pathTiles,
				moveCamera = false
			};

			// A path of one tile snaps the unit onto that tile, unless the tile is occupied;
			// deploy paths also snap to their last tile; longer normal paths are walked by the
			// movement view.
			if (unitMoveData.followPath.Count < 2) // when our path tiles are empty or have max one item
			{
				var hasUnitOccupant = displayPathForUI.pathTiles.Last().unit != null;

				if (!hasUnitOccupant)
				{
					StartCoroutine (this.ResetPosition(unit, unitGo, displayPathForUI.pathTiles.Last()));
				}
			} 
			else if (blackboard.isDeployMode) //deployComponent provides a path now.
			{
				StartCoroutine (this.ResetPosition(unit, unitGo, displayPathForUI.pathTiles.Last()));
			} 
			else
			{
				unitMovementView.StartCoroutine (unitMovementView.MoveAlongPathCoroutine(unitMoveData));
			}

			if(!blackboard.isDeployMode)
			{
				CreateMovementGhost(unitGo, displayPathForUI.pathTiles);
				// AddOnce removes the ghost when the unit's walk completes.
				unitMovementView.completedMoveSignal.AddOnce(DeleteGhost);
			}
			
			unitInTempLocation = unit;
		}

		private void CreateMovementGhost (GameObject unitGo, TileModelCollection tiles)
		{
			DeleteGhost();

			Quaternion ghostRotation = unitGo.transform.rotation;
			if (tiles.Count >= 2) 
			{
				// The ghost faces along the last step; for example, from a second-to-last tile at
				// world (0,0,0) to a last tile at (1,0,0), toTile is (1,0,0), so the ghost looks
				// along +X.
				Vector3 toTile = gridService.TileToWorld (tiles.Last ().position) - gridService.TileToWorld (tiles[tiles.Count - 2].position);
				ghostRotation = Quaternion.LookRotation (toTile);
			}

			UnitView unitView = unitGo.GetComponent<UnitView> ();
			if (unitView == null)
				return;
			
			GameObject unitPrefab = unitView.gameObject;
			// The ghost is cloned from the live unit object, so it starts with every component,
			// child and material the unit has.
			ghostGo = GameObject.Instantiate 
			(
				unitPrefab, 
				gridService.TileToWorld(tiles.Last().position), 
				ghostRotation
			);
			
			//Ghosts don't need these things

			UnitIndicator ghostIndicator = ghostGo.GetComponent<UnitIndicator> ();
			ghostIndicator.CleanupCopy ();

			ParticleSystem[] particleSystems = ghostGo.GetComponentsInChildren<ParticleSystem> ();
			foreach (ParticleSystem thisOne in particleSystems) 
			{
				thisOne.gameObject.SetActive (false);
			}

			Transform ghostIndicatorObject = ghostGo.transform.GetChild (0);
			if (ghostIndicatorObject != null) 
			{
				UITweener thisOne = ghostGo.transform.GetChild (0).GetComponent<UITweener> ();
				if (thisOne != null) 
				{
					thisOne.enabled = false;
					ghostIndicatorObject.localScale = Vector3.one;
				}
			}

			ghostGo.transform.parent = unitGo.transform.parent;

			// Kept inactive while its renderers are changed, and activated again below.
			ghostGo.SetActive(false);
					
			SkinnedMeshRenderer[] ghostRenderers = ghostGo.GetComponentsInChildren<SkinnedMeshRenderer> ();
			
			foreach (SkinnedMeshRenderer renderer in ghostRenderers) 
			{
				//We don't want to show the shadow because multiple meshes will cast a noticeable shadow.
				if (renderer.shadowCastingMode == UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly && ghostRenderers.Length > 1) 
				{
					renderer.gameObject.SetActive(false);
				} 
				else 
				{
					// Visible meshes get an alpha-blend shader at 20% opacity, and render queue
					// 3000 puts them in Unity's transparent queue.
					renderer.material.shader = shaderLibrary.GetShader ("SuperSenso/Senso_Units_AlphaBlend");
					renderer.material.SetColor ("_Color", new Color (1, 1, 1, 0.2F));
					renderer.material.renderQueue = 3000;
				} 
			}
			
			Animator ghostAnim = ghostGo.GetComponentInChildren<Animator>(true);
			
			// Speed 0 freezes the cloned animator so the ghost holds a still pose.
			ghostAnim.speed = 0;
			
			ghostGo.SetActive(true);

			//Ghost only shows certain visuals... do them here after setting active
			UnitView ghostUnitView = ghostGo.GetComponent<UnitView>();
			if (ghostUnitView != null) 
			{
				foreach (var visual in ghostUnitView.componentVisuals) 
				{
					visual.OnPreViewMode(true);
				}
			}
		}

		private void DeleteGhost()
		{
			if(ghostGo != null)
			{
				GameObject.Destroy(ghostGo);
				ghostGo = null;
			}
			
			if (unitInTempLocation != null)
			{
				GameObject unitGo = unitViewService.GetGameObject(unitInTempLocation);
				if (unitGo != null)
				{
					UnitMovementView unitMovementView = unitGo.GetComponent<UnitMovementView>();
					// The speed multiplier goes back to 1 only when the unit is not walking, so a
					// 3x speed-up from SetMovementToCommand lasts until the walk ends.
					if(!unitMovementView.IsMovingAlongPath())
					{
						unitMovementView.movementSpeedMultiplier = 1;
					}
				}
			}

		}
		#endregion Public Methods


		#region Private Methods
		/// <summary>
		/// True when the distance reaches at least one range value, i.e. is at least the smallest
		/// one; with ranges {2,4}, distance 3 passes.
		/// </summary>
		private bool SatisfiesMinimumRange(TileModel firingTile, TileModel targetTile, AttackComponentModel acm)
		{
			return acm.range.Any(range => firingTile.Distance(targetTile) >= range);
		}
		
		private bool IsTileInAttackRange(TileModel firingTile, TileModel targetTile, AttackComponentModel acm)
		{
			if (firingTile == null || targetTile == null)
				return false;
			// Needs an exact match; with ranges {2,4}, distance 3 fails and distance 4 passes.
			return acm.range.Any(range => firingTile.Distance(targetTile) == range);
		}
		
		private void DrawMovementPath(TileModelCollection pathTiles)
		{
			// In Senso deploy only a confirm indicator at the goal tile is shown, not the full
			// path.
			if (blackboard.isSensoDeploy)
			{
				TileModel goalTile = pathTiles[pathTiles.Count - 1];
				this.updateMovementConfirmIndicatorSignal.Dispatch(goalTile.position, true);
			}
			else
			{
				this.updateMovementPathSignal.Dispatch(pathTiles);
			}
		}
		
		public void ClearMovementPath()
		{
			this.clearMovementPathSignal.Dispatch();
			this.moveAndActionPath = null;
			this.blackboard.unitPathAndLocationManager.RevertUnitLocation ();
		}
		
		public void ResetMovementPreview()
		{
			// Walks the previewed unit back while leaving the stored path and the ghost in place.
			if(unitInTempLocation == null)
			{
				return;
			}
			GameObject unitGo = unitViewService.GetGameObject(unitInTempLocation);
			if (unitGo != null)
			{
				StartCoroutine(ResetPosition(unitInTempLocation, unitGo));
			}
		}
		
		public void SetMovementToCommand(BaseMoveOrActUnitPlayerCommand command)
		{
			// The command takes the current unit's uid and the stored path's tile uids, or the
			// uids already on the command when no path is stored.
			DeleteGhost();
			
			UnitModel selectedUnit = blackboard.unitManager.currentUnit;
			
			List<int> pathUids = null;
			
			if (this.moveAndActionPath != null)
			{
				pathUids = moveAndActionPath.pathTiles.GetPathUids();
			}
			else
			{
				//in deploy mode we may have created our path by selecting a carrier and queuing it's deploy ability twice
				pathUids = command.pathUids;
			}
						
			command.InitMovement(selectedUnit.uid, pathUids); //we aren't actually setting this until selection happens but we aren't going to do anything with it either until Init
			
			if (!blackboard.isSensoDeploy)
			{
				// In Senso deploy the flag stays false, so CleanUp still sends the unit back and
				// deletes the ghost.
				isCommandSet = true;
			}

			// Committing drops the saved rotation, so a later ResetPosition keeps the unit's
			// current facing.
			hasRotationToReturnTo = false;
			
			//increase movement speed to simulate end of turn
			GameObject unitGo = unitViewService.GetGameObject(selectedUnit);
			if (unitGo != null)
			{
				UnitMovementView unitMovementView = unitGo.GetComponent<UnitMovementView>();
				if(unitMovementView.IsMovingAlongPath())
				{
					// A unit still walking its preview gets triple speed; DeleteGhost resets it to
					// 1 after the walk completes.
					unitMovementView.movementSpeedMultiplier = 3f;
				}
			}
		}
		#endregion Private Methods


	}
}
