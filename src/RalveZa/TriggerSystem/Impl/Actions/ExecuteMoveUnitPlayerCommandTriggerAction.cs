/*
 * Moves a unit along a tile path by filling a wait-unit command. The path's tiles are turned into
 * their uids in the same order and set as the unit's movement before the command's own Init is
 * called.
 */
using RalveZa.TriggerSystem.Bridge;
using System.Collections.Generic;

namespace RalveZa.TriggerSystem.Impl.Actions
{	
	[ TriggerActionAttribute ( "ExecuteMoveUnitPlayerCommand", "Move unit", "Unit", "Moves a units.", "    Move ({0}) along path ({1})" ) ]
	public class ExecuteMoveUnitPlayerCommandTriggerAction : ExecutePlayerCommandTriggerAction <WaitUnitPlayerCommand>
	{
		public ExecuteMoveUnitPlayerCommandTriggerAction() :
			base() { }
		
		[ TriggerParam ( 0, "Unit" ) ] private UnitModel unit { get { return GetParamValue <UnitModel> ( 0 ); } }
		
		[ TriggerParam ( 1, "Path" ) ] private List<TileModel> path { get { return GetParamValue <List<TileModel>> ( 1 ); } }

		protected override bool Init ( WaitUnitPlayerCommand playerCommand )
		{
			var newPath = path.ConvertAll(tile => tile.uid);
			playerCommand.InitMovement(unit.uid, newPath);
			playerCommand.Init ();
			return true;
		}


	}
}
