/*
 * Shows a unit's damage modifier aura and passes its effect on to the units it reaches. Most hooks
 * funnel into UpdateFromResult. That method turns the aura on or off only when the result's active
 * state differs from isActive, then sends each affected unit's modifier result to that unit's
 * DamageModifierHandlerComponentVisual. The aura view is built on first activation and reused
 * afterwards. The pre-attack hook skips the on/off check and only refreshes the unit effects.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa
{
    public class DamageModifierAuraComponentVisual : ComponentVisual, ICommandComponentVisual, IPerAttackComponentVisual, IEffectComponentVisual
    {   
        public GameObject auraEffect;

        [Inject]
        public IGameObjectService<UnitModel> matchUnitGameObjectService { get; set; }

        [Inject]
        public IPlayerColorService playerColorService {get;set;}
        
        [Inject]
        public ICurrentMatchService currentMatchService {get;set;}
        
        private UnitAuraEffectView auraEffectView;
        /// <summary>
        /// Tracks whether the aura is currently shown, so activation and deactivation run only when
        /// the state changes.
        /// </summary>
        private bool isActive;
        
        public override ComponentType GetComponentType()
        {
            return ComponentType.DAMAGE_MODIFIER_AURA;
        }

        public override IEnumerator OnSync(ComponentResult componentResult)
        {
            UpdateFromResult(componentResult);  
            yield break;
        }

        public IEnumerator OnPostAttack(ComponentResult componentResult)
        {
            UpdateFromResult(componentResult);     
            yield return null;
        }

        public IEnumerator OnPostMovePreAttack(ComponentResult componentResult)
        {
            var result = (DamageModifierAuraComponentResult) componentResult; 
            UpdateVisualEffectOnTiles(result);
            UpdateUnitsDamageModifierEffectResult(result);
            yield return null;
        }

        public IEnumerator OnPostMove(ComponentResult componentResult)
        {
            UpdateFromResult(componentResult);
            yield return null;
        }

        public IEnumerator OnPreEndTurn(ComponentResult componentResult)
        {
            yield break;
        }

        public IEnumerator OnPostNewTurn(ComponentResult componentResult)
        {
            UpdateFromResult(componentResult);
            yield return null;
        }

        public IEnumerator OnPostCreate(ComponentResult componentResult)
        {
            UpdateFromResult(componentResult);
            yield return null;
        }

        public IEnumerator OnPostLoad(ComponentResult componentResult)
        {
            UpdateFromResult(componentResult);
            yield return null;
        }

        public IEnumerator OnPostUnloadTarget(ComponentResult componentResult)
        {
            UpdateFromResult(componentResult);
            yield return null;
        }

        public IEnumerator OnPostUnloadSource(ComponentResult componentResult)
        {
            UpdateFromResult(componentResult);
            yield return null;
        }

        public IEnumerator OnPostAttackPerTarget(ComponentResult componentResult)
        {
            UpdateFromResult(componentResult); 
            yield return null;
        }

        public IEnumerator OnPostAttackOnTarget(ComponentResult componentResult)
        {
            UpdateFromResult(componentResult);
            yield return null;
        }

        public bool OnFinalImpact(ComponentResult componentResult)
        {
            return false;
        }

        /// <summary>
        /// The cast expects a DamageModifierAuraComponentResult; any other result type throws. If
        /// active is true while isActive is false, the aura activates with the result's longest
        /// range. A second active result only refreshes the unit effects.
        /// </summary>
        private void UpdateFromResult(ComponentResult componentResult)
        {
            var auraResult = (DamageModifierAuraComponentResult)componentResult;

            if (auraResult.active && !isActive)
            {
                ActivateAura(auraResult.longestRange);
            } 
            else if (!auraResult.active && isActive)
            {
                DeactivateAura();
            }

            UpdateVisualEffectOnTiles(auraResult);
            UpdateUnitsDamageModifierEffectResult(auraResult);
        }

        private void UpdateVisualEffectOnTiles(DamageModifierAuraComponentResult result)
        {
        }
        
        private void UpdateUnitsDamageModifierEffectResult(DamageModifierAuraComponentResult auraResult)
        {
            // A null unit list means there are no unit effects to pass on.
            if (auraResult.unitsDamageModifierEffectResult == null)
            {
                return;
            }

            foreach (var unitResult in auraResult.unitsDamageModifierEffectResult)
            {
                var unitGameObject = matchUnitGameObjectService.GetGameObject(unitResult.unit, false);

                // Units without a game object are skipped, and so are units whose view has no
                // effect visual for the result's type. A matching visual is cast to
                // DamageModifierHandlerComponentVisual, so it must be that type.
                if (unitGameObject != null)
                {
                    var unitView = matchUnitGameObjectService.GetGameObject(unitResult.unit, false).GetComponent<UnitView>();
            
                    IEffectComponentVisual effect;
                    if (unitView.effectComponentVisualDictionary.TryGetValue(unitResult.componentResult.componentType, out effect))
                    {
                        var modifierHandlerComponent = (DamageModifierHandlerComponentVisual)effect;
                        modifierHandlerComponent.UpdateDamageModifierEffect(unitResult.componentResult);
                    }      
                }
            }
        }
        
        /// <summary>
        /// The first activation colours the aura with the owner's player colour, moves it to the
        /// effects layer, sets its range and parents it under the unit's effects container. Later
        /// activations only turn the visuals back on, so a new range is not applied.
        /// </summary>
        private void ActivateAura(int range)
        { 
            if (auraEffectView == null)
            {
                var color = playerColorService.GetMatchPlayerColor(currentMatchService.currentMatch, unitView.associatedUnit.owner);

                auraEffect.SetActive(true);

                GameObjectUtil.SetLayerRecursive(auraEffect, LayerMask.NameToLayer("game.effects"));

                auraEffectView = auraEffect.GetComponent<UnitAuraEffectView>();
                auraEffectView.Init(unitView, range, color);

                auraEffectView.transform.parent = unitView.effectsContainer.transform;
            } 

            auraEffectView.ActivateVisuals();
            isActive = true;
        }

        private void DeactivateAura()
        {
            // The flag is cleared even when the view was never built, so a later active result
            // will activate the aura again.
            isActive = false;

            if (auraEffectView == null)
            {
                return;
            }
            
            auraEffectView.DeactiveVisuals();
        }

        public override void OnPreViewMode(bool isGhostUnit)
        {
            // Ghost units shown in view mode hide the aura object.
            if (isGhostUnit)
            {
                auraEffect.SetActive (false);
            }
            return;
        }
    }
}
