using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
	/// <summary>
	/// Builds units from the unit catalogue: their attachment slots, default attachments and
	/// components, placed on the board for an owner. Also carries out the create unit command.
	/// </summary>
	public class UnitModelFactory : GamePieceModelFactory<UnitModel>, IUnitModelFactory
	{
		[Inject] public IUnitDataProvider unitData { get; set; }
		[Inject] public IAttachmentFactory attachmentFactory { get; set; }
		[Inject] public IMovementCostDataProvider movementCostData { get; set; }

		public UnitModelFactory() : base()
		{
		}

		public override int currentUid
		{
			get { return matchState.nextUnitUid; }
			set { matchState.nextUnitUid = value; }
		}

		/// <summary>
		/// The unit goes to the overriding player, else to the current one. A newly deploying unit
		/// costs its owner the deploy cost, unless the command ignores cost or comes from a
		/// trigger, and is recorded as deployed this turn.
		/// </summary>
		public CreateUnitCommandResult CreateUnit(MatchModel match, CreateUnitPlayerCommand command)
		{
			CreateUnitCommandResult result = new CreateUnitCommandResult();
			PlayerStateModel player = command.playerIndexOverride >= 0 ? match.state.playerStates[command.playerIndexOverride] : match.state.currentPlayerState;
			TileModel tile = match.map.grid.GetTileByUid(command.tileSelectedUid);

			// A uid given by an override or by an earlier run of this command is kept, so a replay
			// recreates the same unit.
			int uid = command.unitUidOverride >= 0 ? command.unitUidOverride : command.createdUnitUid > 0 ? command.createdUnitUid : ++currentUid;
			UnitModel unit = CreateUnitModel(command.unitVoId, command.unitSkinId, tile.position.x, tile.position.y, player, uid);
			command.createdUnitUid = uid;

			if (command.initialHealth > 0)
			{
				unit.hp = command.initialHealth;
			}

			result.unitCreated = unit;
			result.locationCreated = tile;
			result.affectedPlayerState = player;
			result.isNewlyDeploying = command.isNewlyDeploying;
			result.createAsInvisible = command.createAsInvisible;
			result.deployedFromTrigger = command.deployedFromTrigger;
			result.facingTile = command.facingTileUid >= 0 ? match.map.grid.GetTileByUid(command.facingTileUid) : null;

			result.warFundsInitialValue = player.funds;
			if (command.isNewlyDeploying)
			{
				if (!command.ignoreCost && !command.deployedFromTrigger)
				{
					player.funds -= unit.deployCost;
				}

				if (unit.isSenso)
				{
					player.hqDeployedUnits.Add(unit.id);
				}
				else
				{
					player.usedUnits.Add(unit.unitClass);
				}
			}
			result.warFundsFinalValue = player.funds;

			if (command.setInactiveOnCreate)
			{
				unit.movesLeft = 0;
				unit.attacksLeft = 0;
				command.unitFinishedAllMovesSignal.Dispatch(unit, false);
			}

			foreach (ICommandComponentModel component in unit.GetCommandComponents())
			{
				ComponentResult componentResult = component.OnPostCreate(command);
				if (componentResult != null)
				{
					result.componentResults.Add(componentResult);
				}
			}

			return result;
		}

		/// <summary>
		/// Takes the unit off the board and gives back what creating it changed.
		/// </summary>
		public IPlayerCommandResult UndoCreate(MatchModel match, CreateUnitCommandResult commandResult)
		{
			UnitModel unit = commandResult.unitCreated;
			PlayerStateModel player = commandResult.affectedPlayerState;

			player.funds = commandResult.warFundsInitialValue;
			if (commandResult.isNewlyDeploying)
			{
				if (unit.isSenso)
				{
					player.hqDeployedUnits.Remove(unit.id);
				}
				else
				{
					player.usedUnits.Remove(unit.unitClass);
				}
			}

			player.DestroyUnit(unit);
			ClearEntry(unit.uid);
			if (unit.uid == currentUid)
			{
				DecrementUID();
			}

			return commandResult;
		}

		/// <summary>
		/// Rebuilds a saved unit with its cargo. Units placed by the match settings also run their
		/// components' setup for pre-created units.
		/// </summary>
		public UnitModel CreateUnitModel(UnitStateVO unitState)
		{
			PlayerStateModel owner = unitState.owner >= 0 ? matchState.playerStates[unitState.owner] : null;
			UnitModel unit = CreateUnitModel(unitState.id, unitState.skin, unitState.x, unitState.y, owner, unitState.uid);
			unit.FromStateVO(unitState);

			foreach (UnitStateVO loadedUnitState in unitState.loadedUnits)
			{
				unit.loadedUnits.Add(CreateUnitModel(loadedUnitState));
			}

			if (unitState.preCreateUnit)
			{
				foreach (ComponentModel component in unit.GetComponents().ToList())
				{
					component.PreCreatedUnitSetup();
				}
			}

			return unit;
		}

		public UnitModel CreateUnitModel(string unitId, string skin, int x, int y, PlayerStateModel owner)
		{
			return CreateUnitModel(unitId, skin, x, y, owner, ++currentUid);
		}

		/// <summary>
		/// A unit placed on a building's tile leaves the building unit as the tile's unit. Off the
		/// grid, as for cargo at (-1,-1), the unit has no tile.
		/// </summary>
		public UnitModel CreateUnitModel(string unitId, string skin, int x, int y, PlayerStateModel owner, int modelUid)
		{
			UnitModel unit = CreateUnitModel(unitId, modelUid);
			unit.selectedSkinId = string.IsNullOrEmpty(skin) ? null : skin;

			TileModel tile = matchState.match.map.grid.GetTileAt(x, y);
			unit.currentTile = tile;
			if (tile != null && (tile.unit == null || !tile.unit.isBuilding))
			{
				tile.unit = unit;
			}

			if (owner != null)
			{
				owner.AddUnit(unit);
			}

			modelMap[modelUid] = unit;
			return unit;
		}

		public UnitModel CreateUnitModel(string unitId, int modelUid = -1)
		{
			return CreateUnitModel(unitData[unitId], modelUid);
		}

		/// <summary>
		/// A unit off the board and out of the factory's map, with full hit points.
		/// </summary>
		public UnitModel CreateUnitModel(UnitVO unitVo, int modelUid = -1)
		{
			UnitModel unit = new UnitModel(unitVo);
			unit.uid = modelUid;
			unit.attachmentSlots = new List<AttachmentSlot>();

			if (unitVo.attachment_slots != null)
			{
				foreach (string slotId in unitVo.attachment_slots)
				{
					unit.attachmentSlots.Add(new AttachmentSlot(AttachmentSlotType.GetById(slotId)));
				}
			}

			if (unitVo.default_attachments != null)
			{
				foreach (SlotAttachmentTupleVO defaultAttachment in unitVo.default_attachments)
				{
					AttachmentSlot slot = unit.attachmentSlots.Find(s => s.slotType.id == defaultAttachment.slot && s.attachment == null);
					if (slot == null)
					{
						BattleCoreLogger.Error("No free slot '" + defaultAttachment.slot + "' on unit " + unitVo.id);
						continue;
					}
					slot.attachment = attachmentFactory.CreateAttachment(defaultAttachment.id);
				}
			}

			foreach (ComponentModel component in unit.GetComponents().ToList())
			{
				component.AttachToUnit(unit);
			}

			unit.hp = unit.hpMax;
			unit.fastLookUpMoveCostGrid = movementCostData.GetFastLookUpGrid(unit.movementTypeHash);
			return unit;
		}
	}
}
