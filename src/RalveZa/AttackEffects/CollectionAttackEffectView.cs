/*
 * Wraps several effect prefabs and chooses one per attack. Init matches the attack component id
 * against effectCollection and falls back to the first entry. It then instantiates, injects and
 * initialises that child effect. Every lifecycle call is forwarded to the child, and the child's
 * damage signal is re-dispatched as this view's own. If no entry can be chosen, activeEffect stays
 * null and the forwarding methods do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.injector.api;
using UnityEngine;

namespace RalveZa.AttackEffects {
  public class CollectionAttackEffectView : AttackEffectView {

    [Serializable]
    public class AttackInfo {
      public string attackComponentId;
      public string attackClipName;
      public string customLocatorName;
      public AttackEffectView effectPrefab;
    }

    [Inject(GameSceneInjection.INJECTION_BINDER)]
    public ICrossContextInjectionBinder injectionBinder { get; set; }

    public List<AttackInfo> effectCollection;
    
    private AttackEffectView activeEffect;

    /// <summary>
    /// Reads the chosen child's type, so this is only valid after Init has picked an effect.
    /// </summary>
    public override AttackEffectType effectType { get { return activeEffect.effectType; } }

    public override void Init(UnitView attacker, AttackComponentModel attackComponentModel, TileModel targetTile, AffectedTarget[] targets, GamePieceView[] targetGamePieces, Transform locator, bool isEffectiveAttack, bool isKillShot) {
      base.Init(attacker, attackComponentModel, targetTile, targets, targetGamePieces, locator, isEffectiveAttack, isKillShot);
      // Takes the first entry whose id equals the component id. Later entries with the same id are
      // ignored.
      var attackInfo = effectCollection.FirstOrDefault(i => i.attackComponentId == attackComponentModel.id);
      if (attackInfo == null) {
        // Logged whenever no id matches, even when the list is empty and the error below follows.
        Logger.Warn(gameObject.GetPath() + " attack effect has no suitable effect for attackComponent " + attackComponentModel.id + ". Selecting first in list");
      }
      if (attackInfo == null && effectCollection.Count > 0) {
        attackInfo = effectCollection[0];
      }
      if (attackInfo == null) {
        Logger.Error(gameObject.GetPath() + " attack effect has no suitable effect for attackComponent " + attackComponentModel);
        return;
      }

      Transform effectLocator = locator;
      // Searches the attacker's children by name pattern for a custom locator. The first match
      // wins; with no match, the given locator is kept.
      if (!string.IsNullOrEmpty(attackInfo.customLocatorName)) {
        var customLocators = attacker.transform.FindChildrenBySearchPattern(attackInfo.customLocatorName);
        if (customLocators.Length > 0) {
          effectLocator = customLocators[0];
        }
      }
      activeEffect = Instantiate(attackInfo.effectPrefab);

      // The child is kept inactive until StartEffect, so its visuals do not show early. It is
      // created at runtime, so it is injected by hand. Injection must come before its Init,
      // because Init uses the injected grid service.
      activeEffect.gameObject.SetActive(false);
      injectionBinder.injector.Inject(activeEffect);
      activeEffect.transform.parent = transform;
      activeEffect.transform.position = new Vector3(40, 0, 0); // move out of sight to prevent hitting
      activeEffect.transform.localRotation = Quaternion.identity;
      activeEffect.Init(attacker, attackComponentModel, targetTile, targets, targetGamePieces, effectLocator, isEffectiveAttack, isKillShot);
      // Relays the child's hit, so listeners subscribed to this wrapper receive it.
      activeEffect.onDamageEnemy.AddListener(OnDamageEnemy);

      if (!string.IsNullOrEmpty(attackInfo.attackClipName)) {
        // Lets the chosen entry switch which attack animation the attacker plays.
        attacker.SetCurrentAttackAnim(attackInfo.attackClipName);
      }
    }

    private void OnDamageEnemy()
    {
      onDamageEnemy.Dispatch();
    }

    public override void StartCharging() {
      if (activeEffect == null) { return; }
      activeEffect.StartCharging();
    }
    public override void StartEffect() {
      if (activeEffect == null) { return; }
      // Activates the child just before starting it, undoing the inactive state set in Init.
      activeEffect.gameObject.SetActive(true);
      activeEffect.StartEffect();
    }
    public override void TriggerImpact() {
      if (activeEffect == null) { return; }
      activeEffect.TriggerImpact();
    }
    public override void StopEffect() {
      if (activeEffect == null) { return; }
      activeEffect.StopEffect();
    }
    public override void OnAnimEnded() {
      if (activeEffect == null) { return; }
      activeEffect.OnAnimEnded();
    }
  }
}
