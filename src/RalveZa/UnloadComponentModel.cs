/*
 * Lets a transport carry units and drop them on a tile. LoadUnit, UnloadUnit and CanLoadUnit
 * manage the unit's loadedUnits list against the load types and capacity from the VO. Execute runs
 * the movement part, then ExecuteUnloadUnit places the chosen unit on the unload tile and ends the
 * transport's moves. It also collects the OnPostUnloadSource and OnPostUnloadTarget results into
 * separate lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace RalveZa
{
	public class UnloadComponentModel : ActionComponentModel
	{
		private MovementComponentModel movementComponent;
		
		public UnloadComponentModel(UnloadComponentVO vo) 
			: base (vo)
		{
			this.transportMax = vo.transport_max;
			this.validLoadTypes = vo.valid_load_types;
			// The range is copied into a new list, so later edits to it do not reach the VO's
			// list.
			this.range = new List<int>(vo.range);
			
			if (String.IsNullOrEmpty(this.visualId)) this.visualId = "default_unload_component";
		}
		
		public int transportMax { get; private set; }
		public List<string> validLoadTypes { get; private set; }
		public List<int> range { get; private set; }
		
		public override void AttachToUnit(UnitModel unit)		
		{
			base.AttachToUnit(unit);
			
			movementComponent = this.associatedUnit.GetComponent<MovementComponentModel>();
		}
		
		public void LoadUnit(UnitModel unit)
		{
			// No type or capacity check is made here; CanLoadUnit covers those.
			associatedUnit.loadedUnits.Add(unit);
		}
		
		public UnitModel UnloadUnit(int unitId)
		{
			UnitModel unloadUnit = null;
			
			for (int i = 0; i < associatedUnit.loadedUnits.Count; i++)
			{
				// Returns the matching unit after removing it, or null when no loaded unit has
				// that uid.
				if (associatedUnit.loadedUnits[i].uid == unitId) 
				{
					unloadUnit = associatedUnit.loadedUnits[i];
					associatedUnit.loadedUnits.Remove(unloadUnit);
				}
			}
			
			return unloadUnit;
		}

		public bool CanLoadUnit(LoadComponentModel loadComponent)
		{
			// Example: transportMax 2 with one unit aboard and a listed load type gives true; with
			// a second unit aboard it gives false.
			return validLoadTypes.Contains(loadComponent.loadType) && associatedUnit.loadedUnits.Count < transportMax;
		}
		
		public virtual IPlayerCommandResult Execute(MatchModel match, UnloadUnitPlayerCommand command)
		{
			UnloadUnitCommandResult result = new UnloadUnitCommandResult();
			movementComponent.ExecuteMovePart(match, command, result, false);
			ExecuteUnloadUnit(match, command, result);

			return result;
		}
		
		public void ExecuteUnloadUnit(MatchModel match, UnloadUnitPlayerCommand command, UnloadUnitCommandResult result)
		{
			UnitModel sourceUnit = result.unit;
			UnitModel target = command.unitModelFactory.GetModel(command.unloadedUnitUid);
			TileModel unloadTile = match.map.grid.GetTileByUid(command.unloadLocationUid);
										
			sourceUnit.GetComponent<UnloadComponentModel>().UnloadUnit(target.uid);
			
			sourceUnit.movesLeft = 0;
			
			// Loaded units have no tile, so the old tile is cleared only when one exists.
			if (target.currentTile != null)
			{
				target.currentTile.unit = null;
			}

			target.currentTile = unloadTile;
			target.currentTile.unit = target;

			target.loadedAtTurn = -1;
		
			result.unloadTileTarget = unloadTile;
			result.unloadedUnit = target;
			
			// The transport's finished signal is sent only when the unloaded unit can no longer
			// move.
			if (!target.canMove())
			{
				command.unitFinishedAllMovesSignal.Dispatch(sourceUnit, false);
			}
			
			foreach(ICommandComponentModel component in sourceUnit.GetCommandComponents())
			{
				ComponentResult componentResult = component.OnPostUnloadSource(command);
				if (componentResult != null) 
				{
					result.sourceComponentResults.Add(componentResult);
				}
			}

			foreach(ICommandComponentModel component in target.GetCommandComponents())
			{
				ComponentResult componentResult = component.OnPostUnloadTarget(command);
				if (componentResult != null) 
				{
					result.targetComponentResults.Add(componentResult);
				}
			}

			BattleCoreInjections.singletons.matchTrackEventService.HandleUnloadUnit(sourceUnit, false);
		}
	}
}
