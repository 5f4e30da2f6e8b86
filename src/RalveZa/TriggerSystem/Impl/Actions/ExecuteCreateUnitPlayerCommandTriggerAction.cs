/*
 * Creates a unit through a create-unit player command and records the result. Init fills the
 * command from six parameters. Execute runs it through the player command service and polls a flag
 * that the completion callback clears. It then writes the created unit to the data bank under
 * LAST_CREATED_UNIT so later actions can read it.
 */
using System;
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using System.Collections.Generic;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[ TriggerActionAttribute ( "ExecuteCreateUnitPlayerCommand", "Create unit", "Unit", "Creates a unit.", "    Create ({0}) at ({1}) for ({2}) with ID ({3}) with health ({4}) , facing ({5})." ) ]
	public class ExecuteCreateUnitPlayerCommandTriggerAction : ExecutePlayerCommandTriggerAction <CreateUnitPlayerCommand>
	{
		private bool waitingForCommandToComplete;

		public ExecuteCreateUnitPlayerCommandTriggerAction() :
			base() { }

		/// <summary>
		/// Any exception from reading the slot is swallowed and defaultValue is returned, which
		/// lets a parameter be left out.
		/// </summary>
		public ParamType SafeGetParamValue<ParamType> ( int paramSlot, ParamType defaultValue )
		{
			try
			{
				return GetParamValue <ParamType> ( paramSlot );
			}
			catch ( System.Exception )
			{
				return defaultValue;
			}
		}
		
		[ Inject ] public IGameObjectService<UnitModel> unitViewService { get; set; }
		
		[ TriggerParam ( 0, "Unit type" ) ] private string unitType { get { return GetParamValue <string> ( 0 ); } }
		
		[ TriggerParam ( 1, "Tile" ) ] private TileModel tile { get { return GetParamValue <TileModel> ( 1 ); } }
		
		[ TriggerParam ( 2, "Player index" ) ] private int playerIndex { get { return GetParamValue <int> ( 2 ); } }
		
		[ TriggerParam ( 3, "Unit UID" ) ] private int unitUid { get { return GetParamValue <int> ( 3 ); } }
		
		[ TriggerParam ( 4, "Initial Health" ) ] private int initialHealth { get { return GetParamValue <int> ( 4 ); } }
		
		[ TriggerParam ( 5, "Face tile (optional)" ) ] private TileModel faceTile { get { return SafeGetParamValue <TileModel> ( 5, null ); } }
		
		[ TriggerDataBank ( "The created unit.", "LAST_CREATED_UNIT", false ) ] private UnitModel lastCreatedUnit { set { dataBank.SetValue ( "LAST_CREATED_UNIT", value, false ); } }

		protected override bool Init(CreateUnitPlayerCommand playerCommand)
		{
			// Without a face tile, -1 is passed in place of a tile uid.
			playerCommand.HackyInitWithOverrides (unitType, string.Empty, tile.uid, playerIndex, unitUid, false, initialHealth, faceTile != null ? faceTile.uid : -1 );
			return true;
		}

		public override IEnumerator Execute()
		{
			var command = playerCommandService.CreatePlayerCommand<CreateUnitPlayerCommand>();
			if ( Init ( command ) )
			{
				// Set before calling Execute so that a callback running during the call itself is
				// not overwritten afterwards.
				waitingForCommandToComplete = true;
				playerCommandService.Execute(command, (cmd) => 
				{
					waitingForCommandToComplete = false;
				}, true);
				
				// Polls once per frame, so the action stays busy until the callback runs.
				while ( waitingForCommandToComplete )
				{
					yield return null; //this will loop until the item is done
				}
				
				// Read only after completion. If Init returns false, nothing is executed and the
				// data bank is left unchanged.
				lastCreatedUnit = command.commandResult.unitCreated;
			}
		}
	}
}
