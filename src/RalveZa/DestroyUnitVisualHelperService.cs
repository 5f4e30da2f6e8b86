/*
 * Plays a unit's death without its death animation and separately runs a batch of queued destroy
 * animations together. The no-animation path queues replacement terrain for buildings, dispatches
 * the kill signal and the optional points signal, then hands the extension visuals and loot
 * creation to the operation executor. The batch path starts every queued unit view's destroy
 * animation at once and tracks the unfinished ones in a shared counter. It then waits frame by
 * frame until that counter is back to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
	public class DestroyUnitVisualHelperService : IDestroyUnitVisualHelperService
	{
		[Inject] public UnitKilledUnitSignal unitKilledUnitSignal { get; set; }
		[Inject] public UnitKilledPointsAwardedSignal unitKilledPointsAwardedSignal { get; set; }
		[Inject] public IGameObjectService<TerrainModel> terrainGameObjectService { get; set; }
		[Inject] public IMatchGridService gridService { get; set; }
		[Inject] public IGameObjectService<LootModel> lootGameObjectService { get; set; }
		[Inject] public LootInitializingSignal lootInitializingSignal { get; set; }
		[Inject] public IOperationExecutor operationExecutor { get; set; }
		[Inject] public OnUnitKilledVisualExtensionPoint onUnitKilledVisualExtensionPoint { get; set; }

		/// <summary>
		/// The steps run in a fixed order: terrain creation for buildings first, then the kill
		/// signal, then the points signal, then the extension visuals and loot. The extension and
		/// loot routines are passed to Execute rather than yielded on, so this method does not wait
		/// for them to finish.
		/// </summary>
		public void PlayWithoutAnim(DestroyUnitPlayerHelperCommandResult result)
		{
			if (result.unit.isBuilding)
			{
				operationExecutor.Execute(terrainGameObjectService.CreateNewGameObject(
					new CreateGameObjectRequest<TerrainModel>(result.targetNewTerrain, matchSetup: true, initialVisibility: false)));
			}

			unitKilledUnitSignal.Dispatch(result.unit, result.unit.owner);

			if (result.awardedPlayer != null)
			{
				unitKilledPointsAwardedSignal.Dispatch(result.awardedPlayer, result.unit, result.initialPoints, result.newPoints);
			}

			operationExecutor.Execute(onUnitKilledVisualExtensionPoint.Play(result.extensionData));
			operationExecutor.Execute(CreateLoot(result.loot));
		}

		/// <summary>
		/// Null loot ends the routine at once without dispatching lootInitializingSignal. Otherwise
		/// the loot object is placed at its tile's world position on the Loot grid layer, and the
		/// routine waits for its creation to finish.
		/// </summary>
		private IEnumerator CreateLoot(LootModel lootModel)
		{
			if (lootModel == null)
			{
				yield break;
			}

			lootInitializingSignal.Dispatch(false);

			CreateGameObjectRequest<LootModel> lootRequest = new CreateGameObjectRequest<LootModel>(lootModel, true, false);
			lootRequest.initialPosition = gridService.TileToWorld(lootModel.currentTile.position, MatchGridLayer.Loot);
			yield return operationExecutor.ExecuteYieldable(lootGameObjectService.CreateNewGameObject(lootRequest));
		}

        /// <summary>
        /// Shared by DelayKillUnits and ReportInWhenDone: counter holds the number of started
        /// destroy animations that have not yet reported back.
        /// </summary>
        private List<UnitView> unitsToDelayKill = new List<UnitView>();
        private int counter = 0;

        public void AddUnitToDelayKill(UnitView unitView)
        {
			unitsToDelayKill.Add(unitView);
        }

        /// <summary>
        /// For example, three queued units raise counter to 3, and each finished animation lowers
        /// it by one. The queue is replaced with an empty list only after all of them have reported
        /// back.
        /// </summary>
        public IEnumerator DelayKillUnits()
        {
            foreach(UnitView unitView in unitsToDelayKill)
			{
                counter++;
                operationExecutor.Execute(ReportInWhenDone(unitView));
            }

            while(counter != 0)
			{
                yield return null;
			}

            unitsToDelayKill = new List<UnitView>();
        }

        private IEnumerator ReportInWhenDone(UnitView unitView)
        {
            // The destroy animation is awaited; the unit reports back one frame after it has
            // finished.
            yield return operationExecutor.ExecuteYieldable(unitView.PlayDestroyedAnimCoroutine(false, 0f));
			yield return null;
            counter--;
        }
    }
}
