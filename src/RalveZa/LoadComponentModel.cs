/*
 * Loads a unit into a transport. Execute runs the movement part first, then ExecuteLoadUnit adds
 * the loaded unit to the loader's cargo, takes it off the map, ends its moves and fires its
 * OnPostLoad hooks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace RalveZa
{
	public class LoadComponentModel : ActionComponentModel
	{
		private MovementComponentModel movementComponent;

		public LoadComponentModel(LoadComponentVO vo)
			: base(vo)
		{
			this.loadType = vo.load_type;
			this.canEat = vo.can_eat;

			if (String.IsNullOrEmpty(this.visualId)) this.visualId = "default_load_component";
		}
		
		public string loadType { get; private set; }
		
		public bool canEat { get; private set; }
		
		
		public override void AttachToUnit(UnitModel unit)		
		{
			base.AttachToUnit(unit);
			
			// Cached when the component is attached; Execute requires the unit to have a movement
			// component.
			movementComponent = this.associatedUnit.GetComponent<MovementComponentModel>();
		}
		
		public virtual IPlayerCommandResult Execute(MatchModel match, LoadUnitPlayerCommand command)
		{
			LoadUnitCommandResult result = new LoadUnitCommandResult();
			movementComponent.ExecuteMovePart(match, command, result, false);
			ExecuteLoadUnit(match, command, result);

			return result;
		}

		public void ExecuteLoadUnit(MatchModel match, LoadUnitPlayerCommand command, LoadUnitCommandResult result)
		{
			UnitModel loader = command.unitModelFactory.GetModel(command.loaderUnitUid);
			// A positive loaded uid names the unit explicitly; otherwise the unit that just moved
			// is the one loaded.
			UnitModel loaded = command.loadedUnitUid > 0 ? command.unitModelFactory.GetModel(command.loadedUnitUid) : result.unit;

			TileModel loadLocation = loader.currentTile;

			if (command.pathUids == null)
			{
				// When no path is given, a two-step path from the loaded unit's tile to this
				// unit's tile is recorded.
				command.pathUids = new List<int>() { loaded.currentTile.uid, associatedUnit.currentTile.uid };
			}
			
			loader.GetComponent<UnloadComponentModel>().LoadUnit(loaded);

			loaded.currentTile.unit = null;
			loaded.currentTile = null;
			// If both units shared a tile, clearing the loaded unit's tile also cleared the
			// loader, so the loader is put back on its saved tile.
			loader.currentTile = loadLocation;
			loader.currentTile.unit = loader;
			
			loaded.movesLeft = 0;
			loaded.loadedAtTurn = match.state.currentTurn;
			
			result.loaderUnit = loader;
			
			command.unitFinishedAllMovesSignal.Dispatch(loaded, false);

			foreach(ICommandComponentModel component in loaded.GetCommandComponents())
			{
				ComponentResult componentResult = component.OnPostLoad(command);
				if (componentResult != null)
				{
					result.componentResults.Add(componentResult);
				}
			}
			
			BattleCoreInjections.singletons.matchTrackEventService.HandleLoadUnit(loader, false);
		}
	}
}
