namespace RalveZa
{
	/// <summary>
	/// When its unit kills a unit that is not a building, creates a configured unit for the same
	/// player on the tile of the kill, which then collects any loot lying there.
	/// </summary>
	public class SpawnOnKillComponentModel : ComponentModel, ICommandComponentModel
	{
		private string unitSpawnId;
		private string unitSkinId;

		public SpawnOnKillComponentModel(SpawnOnKillComponentVO vo) : base(vo)
		{
			this.unitSpawnId = vo.unit_spawn_id;
			this.unitSkinId = vo.unit_skin_id;
		}

		/// <summary>
		/// Only the first kill of the attack spawns a unit, and only on a tile left empty.
		/// </summary>
		public ComponentResult OnPostAttack(AttackUnitPlayerCommand command, AttackUnitCommandResult result)
		{
			if (command.isPreview)
			{
				return null;
			}

			foreach (AttackUnitCommandPerAttackResult perAttackResult in result.attackUnitCommandPerAttackResult)
			{
				if (perAttackResult.attackerUnit != associatedUnit)
				{
					continue;
				}

				foreach (AffectedTarget affectedTarget in perAttackResult.affectedTargets)
				{
					if (affectedTarget.targetDestroyed != null && !affectedTarget.targetUnit.isBuilding && affectedTarget.targetTile.unit == null)
					{
						return Spawn(command.match, affectedTarget.targetTile);
					}
				}
			}

			return null;
		}

		private SpawnOnKillComponentResult Spawn(MatchModel match, TileModel tile)
		{
			IPlayerCommandService playerCommandService = BattleCoreInjections.singletons.playerCommandService;
			CreateUnitPlayerCommand spawnCommand = playerCommandService.CreatePlayerCommand<CreateUnitPlayerCommand>();
			spawnCommand.Init(unitSpawnId, unitSkinId, tile.uid);
			spawnCommand.playerIndexOverride = match.players.GetPlayerIndex(associatedUnit.owner.id);
			// Not stored: replaying the attack spawns the unit again.
			playerCommandService.Execute(spawnCommand, null, false);

			UnitModel spawnedUnit = spawnCommand.commandResult.unitCreated;
			return new SpawnOnKillComponentResult
			{
				tileUid = tile.uid,
				spawnedUnit = spawnedUnit,
				lootResult = LootComponentModel.CollectLootFromLocation(spawnedUnit, tile, match, false)
			};
		}

		public ComponentResult OnPostMovePreAttack(AttackUnitPlayerCommand command)
		{
			return null;
		}

		public ComponentResult OnPostMove(WaitUnitPlayerCommand command)
		{
			return null;
		}

		public ComponentResult OnPreEndTurn(EndTurnPlayerCommand command)
		{
			return null;
		}

		public ComponentResult OnPostNewTurn(StartNewTurnPlayerCommand command)
		{
			return null;
		}

		public ComponentResult OnPostCreate(CreateUnitPlayerCommand command)
		{
			return null;
		}

		public ComponentResult OnPostLoad(LoadUnitPlayerCommand command)
		{
			return null;
		}

		public ComponentResult OnPostUnloadTarget(UnloadUnitPlayerCommand command)
		{
			return null;
		}

		public ComponentResult OnPostUnloadSource(UnloadUnitPlayerCommand command)
		{
			return null;
		}

		public ComponentResult OnDeath()
		{
			return null;
		}
	}
}
