/*
 * Reacts only to its unit's death; every other command hook returns null. OnDeath builds a
 * create-unit command with the stored spawn and skin ids and places it on the dead unit's tile. It
 * assigns the command to the dead unit's owner by player index and executes it through the command
 * service.
 */
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// When its unit dies, creates a configured unit on the same tile for the same player.
    /// </summary>
    public class SpawnOnDeathComponentModel : ComponentModel, ICommandComponentModel
    {
        private string unitSpawnId;
        private string unitSkinId;

        /// <summary>
        /// Leaves both ids null.
        /// </summary>
        public SpawnOnDeathComponentModel() {}
        public SpawnOnDeathComponentModel(SpawnOnDeathComponentVO vo) : base(vo)
        {
            this.unitSpawnId = vo.unit_spawn_id;
            this.unitSkinId = vo.unit_skin_id;
        }

        public ComponentResult OnPostAttack(AttackUnitPlayerCommand command, AttackUnitCommandResult result)
        {
            return null;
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
            var spawnCommand = BattleCoreInjections.singletons.playerCommandService.CreatePlayerCommand<CreateUnitPlayerCommand>();
            // Reads the dying unit's tile, so the unit must still have a current tile when OnDeath
            // is called. The new unit is not marked as newly deploying, remote or invisible.
            spawnCommand.Init(unitSpawnId, unitSkinId, associatedUnit.currentTile.uid, isNewlyDeploying:false, executeRemote:false, createAsInvisible:false);
            // Overrides the command's player so the spawned unit belongs to the dead unit's owner,
            // looked up by owner id.
            spawnCommand.playerIndexOverride = BattleCoreInjections.singletons.match.players.GetPlayerIndex(associatedUnit.owner.id);
            // The spawn runs at once as a command of its own, so its result is not part of this
            // death's result.
            BattleCoreInjections.singletons.playerCommandService.Execute(spawnCommand, null, true);
            return null;
        }
    }
}
