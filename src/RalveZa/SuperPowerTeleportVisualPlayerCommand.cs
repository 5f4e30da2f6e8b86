/*
 * Plays the teleport super power. It preloads the warp component prefab, instantiates it, injects
 * its displacement visual and waits for the teleport effect before destroying the instance.
 * Afterwards it refreshes the damage-modifier visual of the affected unit and plays loot
 * collection by the teleported unit, each only when its result is present. If the prefab is
 * unavailable, the effect is skipped but these follow-up updates still run.
 */
using System.Collections;
using System.Collections.Generic;
using strange.extensions.injector.api;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RalveZa
{
    public class SuperPowerTeleportVisualPlayerCommand : BaseSuperPowerVisualPlayerCommand<SuperPowerTeleportCommandResult,SuperPowerTeleportComponentModel>
    {
        [Inject(GameSceneInjection.INJECTION_BINDER)] public ICrossContextInjectionBinder injectionBinder { get; set; }
        [Inject] public IGameObjectService<UnitModel> unitGameObjectService { get; set; }
        [Inject] public IUnitPrefabService unitPrefabService { get; set; }
        
        protected override IEnumerator PlayerSuperPowerVisuals(SuperPowerTeleportCommandResult commandResult, PlayerCommandExecutionMode visualMode)
        {
            var visualId = "super_warp_component";
            // The component is preloaded first so that GetComponentPrefab can return it.
            yield return unitPrefabService.PreLoadComponent(visualId);
            var prefab = unitPrefabService.GetComponentPrefab(visualId);
            if (prefab != null)
            {
                var dynamicComponentGO = GameObject.Instantiate(prefab);
                dynamicComponentGO.SetActive(true);

                DisplacementComponentVisual displacmentComponent = dynamicComponentGO.GetComponent<DisplacementComponentVisual>();
                // Fills the visual's injected members before it plays.
                injectionBinder.injector.Inject(displacmentComponent);
                yield return displacmentComponent.PlayTeleportEffect(commandResult.displacementResult);

                // The instance is destroyed only after the teleport effect has finished.
                GameObject.Destroy(dynamicComponentGO);
            }

            if (commandResult.damageModifierHandlerResult != null)
            {
                // Update the unit who has gotten bonuses and penalties from this Super Power.
                var damageModifierGameObject = unitGameObjectService.GetGameObject(commandResult.damageModifierHandlerResult.unit, false);
                var unitView = damageModifierGameObject.GetComponent<UnitView>();
                IEffectComponentVisual effectComponentVisual;
                // A unit without a damage-modifier handler visual is left unchanged.
                if (unitView.effectComponentVisualDictionary.TryGetValue(ComponentType.DAMAGE_MODIFIER_HANDLER, out effectComponentVisual))
                {
                    DamageModifierHandlerComponentVisual damageModifierHandlerComponentVisual = (DamageModifierHandlerComponentVisual)effectComponentVisual;
                    damageModifierHandlerComponentVisual.UpdateDamageModifierEffect(commandResult.damageModifierHandlerResult.componentResult);
                }
            }

            if (commandResult.lootComponentResult != null)
            {
                // The teleported unit collects the loot; it is set even when no damage modifier
                // result is.
                var lootGameObject = unitGameObjectService.GetGameObject(commandResult.displacementResult.targetUnit, false);
                var unitView = lootGameObject.GetComponent<UnitView>();
                LootComponentVisual.CollectLootFromLocationVisual(commandResult.lootComponentResult, unitView);
            }

            // Waits one more frame before finishing.
            yield return null;
        }
    }
}
