/*
 * Abstract base for the visual effect of one attack. Init stores the attacker, attack model,
 * target tile, affected targets and flags. It also works out the target tile's world position and
 * its distance from the attacker, so subclasses can place and time their visuals. The lifecycle
 * hooks StartCharging, StartEffect, TriggerImpact, StopEffect and OnAnimEnded are empty or minimal
 * here and are overridden per effect. Subclasses dispatch onDamageEnemy at the moment damage
 * should be applied.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace RalveZa.AttackEffects {
  public abstract class AttackEffectView : MonoBehaviour {

    [Inject]
    public IAttackEffectsAudioService audioService { get; set; }

    [Inject]
    public IMatchGridService gridService { get; set; }

    public Transform locator { get; private set; }
    /// <summary>
    /// Raised when a hit lands. The base TriggerImpact dispatches it, while most subclasses
    /// dispatch it from their own coroutine timing instead.
    /// </summary>
    public readonly Signal onDamageEnemy = new Signal();

    public abstract AttackEffectType effectType { get; }

    /// <summary>
    /// Hits delivered per effect instance. The base always reports one.
    /// </summary>
    public virtual int numHits { get { return 1; } }

    protected UnitView attackerView { get; private set; }
    protected AttackComponentModel attackComponentModel { get; private set; }
    protected TileModel targetTile { get; private set; }
    protected AffectedTarget[] targets { get; private set; }
    protected GamePieceView[] targetGamePieces { get; private set; }
    protected UnitAttackSettingsVO effectSettings { get; private set; }
    protected Vector3 mainTargetPosition { get; set; }
    protected float mainTargetDistance { get; set; }
    protected bool isEffectiveAttack { get; private set; }
    protected bool isKillShot { get; private set; }

    public virtual void Init(UnitView attacker, AttackComponentModel attackComponentModel, TileModel targetTile, AffectedTarget[] targets, GamePieceView[] targetGamePieces, Transform locator, bool isEffectiveAttack, bool isKillShot) {
      this.locator = locator;
      this.attackerView = attacker;
      this.attackComponentModel = attackComponentModel;
      this.targetTile = targetTile;
      this.targets = targets;
      this.targetGamePieces = targetGamePieces;
      effectSettings = attacker.prefabSettings.attackSettings;
      this.isEffectiveAttack = isEffectiveAttack;
      this.isKillShot = isKillShot;
      // Uses the injected grid service, so injection must happen before Init. mainTargetDistance
      // on the next line depends on this position.
      mainTargetPosition = gridService.TileToWorld(this.targetTile.position);
      mainTargetDistance = Vector3.Distance(attacker.transform.position, mainTargetPosition);
    }

    /// <summary>
    /// Turns t toward the attacker around the vertical axis only. The attacker's height is replaced
    /// by t's own height, so LookAt never tilts t up or down.
    /// </summary>
    protected void FaceAttacker(Transform t)
    {   
      var attackerPos = attackerView.transform.position;
      attackerPos.y = t.position.y;
      t.LookAt(attackerPos, Vector3.up);
    }

    public virtual void StartCharging() {}
    public virtual void StartEffect() {}
    public virtual void TriggerImpact() {
      onDamageEnemy.Dispatch();
    }
    public virtual void StopEffect() {}
    public virtual void OnAnimEnded() {}
  }
}
