/*
 * Turns a spawn-on-kill result into a loot pickup on this unit after an attack by passing the
 * embedded loot result to the unit's loot visual. All the other hooks do nothing.
 */
using System.Collections;

namespace RalveZa
{
    public class SpawnOnKillComponentVisual : ComponentVisual, ICommandComponentVisual
    {
        [Inject]
        public IBattleNetworkService battleNetworkService { get; set; }
        [Inject]
        public IPlayerCommandSerializer<string> playerCommandSerializer { get; set; }
        [Inject]
        public IUnitIndicatorsService unitIndicatorsService { get; set; }

        public override ComponentType GetComponentType()
        {
            return ComponentType.SPAWN_ON_KILL;
        }

        public IEnumerator OnPostAttack(ComponentResult componentResult)
        {
            // The 'as' cast yields null for other result types, and the tile lookup
            // is skipped in that case.
            SpawnOnKillComponentResult spawnResult = componentResult as SpawnOnKillComponentResult;
            // The tile is looked up on the shared match grid by the result's tile uid. Loot is
            // collected only when the tile's terrain type is not "sea", so a kill at sea shows no
            // pickup.
            TileModel tileModel = spawnResult != null ? BattleCoreInjections.singletons.match.map.grid.GetTileByUid(spawnResult.tileUid) : null;
            if (spawnResult != null && !tileModel.terrain.type.Equals("sea"))
            {
                LootComponentResult lootResult = spawnResult.lootResult;
                // If this unit has no loot visual, the call does nothing.
                LootComponentVisual.CollectLootFromLocationVisual(lootResult, unitView);
            }
            // The single yield return null holds the caller one frame after the loot handling,
            // which itself runs on the first step.
            yield return null;
        }

        public IEnumerator OnPostMovePreAttack(ComponentResult componentResult)
        {
            yield break;
        }
        
        public IEnumerator OnPostMove(ComponentResult componentResult)
        {
            yield break;
        }

        public IEnumerator OnPreEndTurn(ComponentResult componentResult)
        {
            yield break;
        }

        public IEnumerator OnPostNewTurn(ComponentResult componentResult)
        {
            yield break;
        }

        public IEnumerator OnPostCreate(ComponentResult componentResult)
        {
            yield return null;
        }

        public IEnumerator OnPostLoad(ComponentResult componentResult)
        {
            yield break;
        }

        public IEnumerator OnPostUnloadTarget(ComponentResult componentResult)
        {
            yield return null;
        }

        public IEnumerator OnPostUnloadSource(ComponentResult componentResult)
        {
            yield break;
        }
    }
}
