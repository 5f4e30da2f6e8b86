/*
 * Holds one UnitIndicator per UnitModel in a dictionary and turns combat and selection events into
 * calls on that unit's indicator parts: the health bar, the on-tile icons and text, and the
 * container's animator. CreateUnitIndicator adds the prefab under the HUD's unit indicator
 * container and registers the indicator; DestroyUnitIndicator unregisters it and destroys its
 * GameObject. Most other methods look up the unit first, then either log an error or return
 * quietly when it has no indicator. SetAttackIndicatorOnUnit skips the dictionary and toggles a
 * tile highlight instead. ShowEffectiveAttackAwesome starts a coroutine on this component that
 * hides the animator again once it finishes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
    /// <summary>
    /// Keeps one indicator per unit and routes health, armor and preview display requests to it.
    /// </summary>
    public class UnitIndicatorsService : View, IUnitIndicatorsService
    {
        [Inject] public IGameObjectService<UnitModel> unitViewService{ get; set; }
        [Inject] public IGameObjectService<LootModel> lootGameObjectService{ get; set; }
        [Inject] public ILootDataProvider lootData{ get; set; }
        [Inject] public IMatchPlayers matchPlayers{ get; set; }
        [Inject] public IMatchHudService matchHudService { get; set; }
        [Inject(NamedInjection.TILE_HIGHLIGHTS_VIEW)] public TileHighlightsView tileHighlightsView { get; set; }
		
        /// <summary>
        /// Keyed by the unit model, with at most one entry per unit. Entries leave only through
        /// DestroyUnitIndicator; HideAllLifebars hides indicators but keeps them registered.
        /// </summary>
        private Dictionary<UnitModel, UnitIndicator> indicators = new Dictionary<UnitModel, UnitIndicator>();

        /// <summary>
        /// Public so Unity can serialize the field and it can be assigned in the inspector; when it
        /// is null, indicators are registered without a container.
        /// </summary>
        public GameObject unitIndicatorsPrefab;
        public GameObject lootIndicatorsPrefab;

        private Transform indicatorsContainer;

        public UnitIndicatorsService()
        {

        }

        /// <summary>
        /// The indicator's associatedUnit must be set before this call, because it is the
        /// dictionary key. The returned GameObject is not stored on indicatorView here, and it is
        /// null when no prefab is set.
        /// </summary>
        public GameObject CreateUnitIndicator(UnitIndicator indicatorView)
        {
            // Read before the prefab check, so the HUD view and its container must exist even when
            // no prefab is assigned.
            var container = matchHudService.hudView.unitIndicatorContainer;
            GameObject newIndicator = null;
            if (unitIndicatorsPrefab != null) {
                // Without a prefab, the indicator is still registered but gets no container.
                newIndicator = NGUITools.AddChild(container.gameObject, unitIndicatorsPrefab);           
                indicatorView.indicatorContainer = newIndicator.GetComponent<UnitIndicatorContainerView>();
            }

            // A second indicator for the same unit replaces the first; Add would throw otherwise.
            if (indicators.ContainsKey(indicatorView.associatedUnit)) {
                // Runs after the new container has been attached to indicatorView, so it destroys
                // the old indicator's indicatorGO, not the new one.
                DestroyUnitIndicator(indicators[indicatorView.associatedUnit]);
            }

            indicators.Add(indicatorView.associatedUnit, indicatorView);
    
            return newIndicator;
        }    

        /// <summary>
        /// Removes by associatedUnit, so whatever entry is registered for that unit is removed,
        /// even if it is a different indicator object. A null argument does nothing.
        /// </summary>
        public void DestroyUnitIndicator(UnitIndicator indicatorView)
        {
            if (indicatorView != null) {    
                indicators.Remove(indicatorView.associatedUnit);
                // The old GameObject is destroyed while the freshly created one stays.
                GameObject.Destroy(indicatorView.indicatorGO);
            }
        }      

        /// <summary>
        /// Returns null for a unit that has no registered indicator.
        /// </summary>
        public UnitIndicator GetUnitIndicator(UnitModel unitModel)
        {
            UnitIndicator indicator = null;
            indicators.TryGetValue(unitModel, out indicator);
            return indicator;
        }

        /// <summary>
        /// Being an iterator, nothing runs until it is enumerated, for example by StartCoroutine.
        /// The update happens on the first step, and the single yield then ends it one frame later.
        /// </summary>
        public IEnumerator UpdateAllIndicatorsForUnit(UnitModel unitModel, int unitHp)
        {
            UnitIndicator indicator;
            if (indicators.TryGetValue(unitModel, out indicator)) {
                indicator.UpdateAllIndicators(unitHp);
            } else {
                Logger.Warn("Could not find indicator for unit " + unitModel);
            }
            yield return null;
        }

        /// <summary>
        /// The armor preview is always updated as well; a caller that passes no armorDamage sends 0
        /// to the armor indicator.
        /// </summary>
        public void SetDamagePreviewOnUnit(UnitModel unit, int damage, int armorDamage = 0)
        {
            // Clamps so that the preview never shows more than the remaining hp: with hp 30 and
            // damage 50, remaining is 0 and expected is 30.
            int remainingHp = Mathf.Max(0, unit.hp - damage);
            int expectedDamage = unit.hp - remainingHp;
            UnitIndicator indicator = null;
            if(!indicators.TryGetValue(unit, out indicator)){
                Logger.Error("Could not find indicator for unit: " + unit);
                return;
            }

            indicator.healthBar.UpdateHealthBarWithDamage(remainingHp, expectedDamage);
            indicator.healthBar.UpdateArmorIndicatorWithDamage(armorDamage);
        }

        /// <summary>
        /// Unlike the Set and Show methods, this logs nothing when the unit has no indicator; the
        /// bar and armor are redrawn through their plain update calls.
        /// </summary>
        public void HideDamagePreviewOnUnit(UnitModel unit)
        {
            UnitIndicator indicator = null;
            if(!indicators.TryGetValue(unit, out indicator)){
                return;
            }
            indicator.healthBar.UpdateHealthBar();
            indicator.healthBar.UpdateArmorIndicators();
        }

        public void SetAttackIndicatorOnUnit(UnitModel unit, bool active, int damage)
        {
            // The damage value is ignored; only the tile highlight toggles.
            tileHighlightsView.SetHighlightActive(unit.currentTile.position, active);
        }

        public void SetArmorPreviewOnUnit(UnitModel unit, int armorCharge)
        {
            UnitIndicator indicator = null;
            if(!indicators.TryGetValue(unit, out indicator)){
                Logger.Error("Could not find indicator for unit: " + unit);
                return;
            }
            indicator.healthBar.UpdateArmorIndicatorWithDamage(armorCharge);
        }

        public void HideArmorPreviewOnUnit(UnitModel unit)
        {
            UnitIndicator indicator = null;
            if(!indicators.TryGetValue(unit, out indicator)){
                return;
            }
            indicator.healthBar.UpdateArmorIndicators();
        }

        /// <summary>
        /// Plays the "awesome" state on layer 0 from normalized time 0. The object is hidden again
        /// only when the animator reaches a state named "hidden". The coroutine runs on this
        /// component, so it stops if this component is disabled or destroyed.
        /// </summary>
        public void ShowEffectiveAttackAwesome(UnitModel unit)
        {
            UnitIndicator indicator = null;
            if(!indicators.TryGetValue(unit, out indicator)){
                return;
            }

            if(indicator.indicatorContainer != null )
            {
                indicator.indicatorContainer.effectiveAttackAnimator.gameObject.SetActive(true);
                indicator.indicatorContainer.effectiveAttackAnimator.Play("awesome",0,0);
                StartCoroutine(WaitUntilDone(indicator.indicatorContainer.effectiveAttackAnimator));
            }
        }
        /// <summary>
        /// The loop condition is first checked straight away. The null check after each yield
        /// relies on Unity's equality for destroyed objects, so an animator destroyed mid-animation
        /// compares equal to null.
        /// </summary>
        IEnumerator WaitUntilDone(Animator animator)
        {
            // Polls every frame until the animator reaches the "hidden" state, then deactivates
            // it.
            while (!animator.GetCurrentAnimatorStateInfo(0).IsName("hidden")) {
                yield return null;
                // The animator may be destroyed mid-animation; stop instead of touching it.
                if (animator == null) {
                    yield break;
                }
            }
            // Reached only when the loop ends because the "hidden" state is current.
            animator.gameObject.SetActive(false);
        }

        /// <summary>
        /// The two flags and three counts go straight to the preview icons. canCounter defaults to
        /// false and both trait counts default to zero.
        /// </summary>
        public void ShowAttackPreviewIcons(UnitModel unit, bool isKillShot, bool isEffectiveShot, bool canCounter = false, int numGoodTraits = 0, int numBadTraits = 0)
        {
            UnitIndicator indicator = null;
            if(!indicators.TryGetValue(unit, out indicator)){
                Logger.Error("Could not find indicator for unit: " + unit);
                return;
            }
            indicator.indicatorsOnTile.attackPreviewIcons.ShowPreviewIcons(isKillShot, isEffectiveShot, canCounter, numGoodTraits, numBadTraits);
        }

		public void ShowShieldBreak(UnitModel unit, bool isEvade) {
			UnitIndicator indicator = null;
			if(!indicators.TryGetValue(unit, out indicator)){
				Logger.Error("Could not find indicator for unit: " + unit);
				return;
			}
			indicator.indicatorsOnTile.attackPreviewIcons.ShowShieldBreak (isEvade);
		}

		public void ShowShieldRegenerating(UnitModel unit) {
			UnitIndicator indicator = null;
			if(!indicators.TryGetValue(unit, out indicator)){
				Logger.Error("Could not find indicator for unit: " + unit);
				return;
			}
			indicator.indicatorsOnTile.attackPreviewIcons.ShowShieldRegenerating ();
		}

        public void SetShieldHighlightState(UnitModel unit, bool active)
        {
            UnitIndicator indicator = null;
            if(!indicators.TryGetValue(unit, out indicator)){
                Logger.Error("Could not find indicator for unit: " + unit);
                return;
            }
            indicator.healthBar.SetHighlightArmorIndicators(active);
        }

        public void HideAttackPreviewIcons(UnitModel unit)
        {
            UnitIndicator indicator = null;
            if(!indicators.TryGetValue(unit, out indicator)){
                return;
            }
            indicator.indicatorsOnTile.attackPreviewIcons.HidePreviewIcons();
        }

        /// <summary>
        /// The -1 damage is a placeholder value, because SetAttackIndicatorOnUnit does not use its
        /// damage argument.
        /// </summary>
        public void RemoveAttackIndicatorOnUnit(UnitModel unit)
        {
            SetAttackIndicatorOnUnit(unit, false, -1);
        }

        /// <summary>
        /// For a non-HQ unit whose class is "tank", with pointValue 20, hp 30 and hpMax 50, the
        /// three lines are the localized class name, "20%" and "30/50". The class comparison is
        /// case-insensitive, so "HQ" and "hq" both take the victory text.
        /// </summary>
        public void TogglePointsPreview(UnitModel unit, bool visible)
        {
            UnitIndicator indicator = null;
            if(!indicators.TryGetValue(unit, out indicator)){
                return;
            }

            if(visible)
            {
                string hpText = unit.hp.ToString() + "/" + unit.hpMax.ToString();

                // HQ units show victory text in place of a point percentage.
                if (unit.unitClass.ToLower() == "hq")
                {
                    indicator.indicatorsOnTile.pointsPreview.ShowText(Localization.Get("HQ") + "\n" + Localization.Get("VICTORY") + "\n" + hpText);
                }
                else 
                {
                    string text = Localization.Get(unit.unitClass) + "\n" + unit.pointValue.ToString() + "%\n" + hpText;
                    indicator.indicatorsOnTile.pointsPreview.ShowText(text);
                }
            }
            else 
            {
                indicator.indicatorsOnTile.pointsPreview.Hide();
            }
        }

        /// <summary>
        /// When matchPlayers is null, the owner check is skipped and only the building rule can
        /// turn the marker off.
        /// </summary>
        public void SetUnitReadyState(UnitModel unit, bool active)
        {
            UnitIndicator indicator = null;
            if(!indicators.TryGetValue(unit, out indicator)){
                return;
            }

            // Ready markers show only for the local player's non-building units.
            if(matchPlayers != null && unit.owner.id != matchPlayers.localPlayer.id) {
                active = false;
            }

            if (unit.isBuilding) {
                active = false;
            }

            indicator.indicatorsOnTile.unitReadyIndicator.SetActive(active);
        }

        public void HideAllLifebars()
        {
            foreach(UnitIndicator unitIndicator in indicators.Values)
            {
                // Hides bars and ready markers only; indicators stay registered.
                unitIndicator.indicatorsOnTile.healthBar.SetVisible(false);
                unitIndicator.indicatorsOnTile.unitReadyIndicator.SetActive(false);
            }
        }  

        public void SetEvasionState(UnitModel unit, bool evading)
        {
            UnitIndicator indicator = null;
            if(!indicators.TryGetValue(unit, out indicator)){
                return;
            }
            indicator.indicatorsOnTile.evasionIndicator.SetActive(evading);
        }

        /// <summary>
        /// The text is the damage with a leading minus, so 12 shows "-12". The flags after
        /// isUnCountered are fixed at true and false for damage popups.
        /// </summary>
        public void ShowDamageInfo(UnitModel unit, int damage, bool isSiege, bool isUnCountered)
        {
            // Zero damage shows no popup.
            if (damage == 0){
                return;
            }
            UnitIndicator indicator = null;
            if(!indicators.TryGetValue(unit, out indicator)){
                return;
            }
            indicator.indicatorsOnTile.damageIndicator.Init("-" + damage.ToString(), " ", isSiege, isUnCountered, true, false);
        }

        /// <summary>
        /// Uses the same kind of popup as damage with every flag off, so a third attack shows "3X".
        /// </summary>
        public void ShowSalvoIndicator(UnitModel unit, int attackNumber)
        {
            UnitIndicator indicator = null;
            if(!indicators.TryGetValue(unit, out indicator)){
                return;
            }
            indicator.indicatorsOnTile.salvoIndicator.Init(attackNumber + "X"," ",false,false,false,false);
        }

        /// <summary>
        /// The timer number is set even when visible is false, so the value stays current while
        /// hidden.
        /// </summary>
        public void SetTimerIndicator(UnitModel unit, int timerNumber, bool visible)
        {
            UnitIndicator indicator = null;
            if(!indicators.TryGetValue(unit, out indicator)){
                return;
            }
            indicator.indicatorsOnTile.timerIndicator.SetVisible(visible);
            indicator.indicatorsOnTile.timerIndicator.SetTimerNumber(timerNumber);
        }
    }
}
