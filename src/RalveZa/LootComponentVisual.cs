/*
 * Plays the visuals for loot results. Each unit action hook that receives a loot result broadcasts
 * it, shows the funds gained over the loot pickup animation, removes the loot object when that
 * animation ends, and plays a heal effect when a medic effect is attached. The end of turn, new
 * turn, create and load hooks do nothing. Other visuals reach the same handling through the static
 * CollectLootFromLocationVisual.
 */
using System.Collections;

namespace RalveZa
{
    public class LootComponentVisual : ComponentVisual, IPerAttackComponentVisual, ICommandComponentVisual
    {
        [Inject]
        public LootCollectedSignal lootCollectedSignal { get; set; }

        [Inject]
        public IGameObjectService<LootModel> lootGameObjectService { get; set; }
        
        [Inject]
        public IGameObjectService<UnitModel> unitViewService { get; set; }

        public override ComponentType GetComponentType()
        {
            return ComponentType.LOOT;
        }

        public IEnumerator OnPostAttackPerTarget(ComponentResult componentResult)
        {
            HandleComponentResult(componentResult);
            // yield break ends at once, while the variants with yield return null hold the caller
            // one frame after handling when run as a Unity coroutine. In both cases the handling
            // itself happens on the first step.
            yield break;
        }

        public IEnumerator OnPostAttackOnTarget(ComponentResult componentResult)
        {
            HandleComponentResult(componentResult);
            yield return null;
        }

        public bool OnFinalImpact(ComponentResult componentResult)
        {
            return false;
        }

        public IEnumerator OnPostAttack(ComponentResult componentResult)
        {
            HandleComponentResult(componentResult);
            yield return null;
        }

        public IEnumerator OnPostMovePreAttack(ComponentResult componentResult)
        {
            HandleComponentResult(componentResult);
            yield break;
        }

        public IEnumerator OnPostMove(ComponentResult componentResult)
        {
            HandleComponentResult(componentResult);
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
            HandleComponentResult(componentResult);
            yield return null;
        }

        public IEnumerator OnPostUnloadSource(ComponentResult componentResult)
        {
            HandleComponentResult(componentResult);
            yield return null;
        }

        void HandleComponentResult(ComponentResult componentResult)
        {
            // The direct cast throws InvalidCastException if a result of another type is passed,
            // so callers must route only loot results here.
            LootComponentResult lootResult = (LootComponentResult) componentResult;

            lootCollectedSignal.Dispatch(new LootCollectedSignalParams(lootResult));

            // The shown gain is final minus initial funds: going from 100 to 250 gives "+150".
            string earningsStr = "+" + (lootResult.finalFunds - lootResult.initialFunds);

            var go = lootGameObjectService.GetGameObject(lootResult.collectedLoot);
            LootPickupView view = go.GetComponent<LootPickupView>();

            // The animation is started as its own coroutine, so the calling hook does not wait for
            // it. The loot object is destroyed only from the completion callback.
            StartCoroutine(view.PlayPickupAnimationCoroutine(earningsStr, () =>
            {
                lootGameObjectService.DestroyGameObject(lootResult.collectedLoot);
            }));

            if (lootResult.medicEffect != null)
            {
                var unit = lootResult.medicEffect.unit;
                var unitGo = unitViewService.GetGameObject(unit);

                EffectComponentVisual.PlayHealEffect(unitGo, lootResult.medicEffect);
            }
        }

        /// <summary>
        /// Finds the loot visual on the given unit view and does nothing if the unit has none.
        /// </summary>
        public static void CollectLootFromLocationVisual(ComponentResult lootResult, UnitView unitView)
        {
            LootComponentVisual lootComponentVisual =
                unitView.GetVisualComponent<LootComponentVisual>();
            if (lootComponentVisual != null)
                lootComponentVisual.HandleComponentResult(lootResult);
        }
    }
}
