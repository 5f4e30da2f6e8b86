/*
 * Holds what every board piece's view shares: the injected audio service, the effects and model
 * containers, the sound infos and the status animator controllers. The non-virtual PlayDamagedAnim
 * and PlayDestroyedAnim start their virtual coroutine versions on this MonoBehaviour, so
 * subclasses such as BuildingView override only the coroutines. SetupAudioInfos fills the sound
 * fields from the audio service and needs the unit's owner and the local player to be known, which
 * is why BuildingView calls it last in Init.
 */
using System.Collections;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Base view for board pieces; damage and destruction coroutines do nothing unless overridden.
    /// </summary>
    public class GamePieceView : View
    {
        [Inject]
        public IAudioService audioService { get; set; }

        /// <summary>
        /// BuildingView parents its idle effect under this object's transform, so it must be
        /// assigned before that view's Init runs.
        /// </summary>
        public GameObject effectsContainer { get; set; }

        /// <summary>
        /// BuildingView adds its animator wrapper to this object and reads UnitPrefabSettings from
        /// it, so it must be set before Init.
        /// </summary>
        public GameObject modelGameObject { get; set; }

        public AudioInfoVO audioInfoSelected;
        
        public AudioInfoVO audioInfoConfirmMove;
        public AudioInfoVO audioInfoConfirmAttack;
        public AudioInfoVO audioInfoConfirmUnload;
        public AudioInfoVO audioInfoConfirmLoad;
        
        public AudioInfoVO audioInfoAttackEmit;
        public AudioInfoVO audioInfoAttackImpact;

        public AudioInfoVO audioInfoDeployLanded;
        public AudioInfoVO audioInfoDeployFall;

        public AudioInfoVO audioInfoStop;
        public AudioInfoVO audioInfoMove;

        /// <summary>
        /// BuildingView assigns this controller to the animator of every visual part in
        /// SetupVisuals.
        /// </summary>
        public RuntimeAnimatorController statusAnimController;
        public RuntimeAnimatorController frozenStatusAnimController;

        public Transform modelMarker;

        /// <summary>
        /// The coroutine is started and not returned, so a caller that must wait for the clip to
        /// finish should yield on PlayDamagedAnimCoroutine instead.
        /// </summary>
        public void PlayDamagedAnim(int newHealth, int damage, bool isEffectiveDamage = false, float delay = 0f)
        {
            StartCoroutine(PlayDamagedAnimCoroutine(newHealth, damage, isEffectiveDamage, delay));
        }

        public virtual IEnumerator PlayDamagedAnimCoroutine(int newHealth, int damage, bool isEffectiveDamage, float delay = 0f)
        {
            yield break;
        }

        public void PlayDestroyedAnim()
        {
            // The defaults apply here, so isEffectiveDamage is false and delay is 0.
            StartCoroutine(PlayDestroyedAnimCoroutine());
        }

        public virtual IEnumerator PlayDestroyedAnimCoroutine(bool isEffectiveDamage = false, float delay = 0f)
        {
            yield break;
        }

        /// <summary>
        /// Picks the selection sound by enemy or own and by building or unit, then per-visual
        /// sounds looked up by hashed name.
        /// </summary>
        protected void SetupAudioInfos(IMatchPlayers matchPlayers, UnitModel unit)
        {
            // The owner must be set, because its id is read without a null check.
            bool isEnemy = unit.owner.id != matchPlayers.localPlayer.id;

            if (isEnemy)
            {
                if(unit.isBuilding)
                {
                    audioInfoSelected = audioService.GetAudioInfo(1486002126);
                }
                else
                {
                    audioInfoSelected = audioService.GetAudioInfo(-2024051205);
                }
            }
            else
            {
                if(unit.isBuilding)
                {
                    audioInfoSelected = audioService.GetAudioInfo(1486002124);
                }
                else
                {
                    audioInfoSelected = audioService.GetAudioInfo(-2024051204);
                }
            }

            // The confirm sounds are the same for every piece, whatever its owner or kind.
            audioInfoConfirmMove = audioService.GetAudioInfo(1433807057);
            audioInfoConfirmAttack = audioService.GetAudioInfo(-1134912696);
            audioInfoConfirmLoad = audioService.GetAudioInfo(1433776614);
            audioInfoConfirmUnload = audioService.GetAudioInfo(-568095745);

            // Keys follow "unit_<visualId>_<event>", and each lookup uses that string's
            // GetHashCode.
            string baseHash = "unit_" + unit.GetVisualId() + "_";
            string attackEmitHash = baseHash + "attack_emit";
            string attackImpactHash = baseHash + "attack_impact";
            string deployLandedHash = baseHash + "deploy_landed";
            string deployFallHash = baseHash + "deploy_fall";
            string stopHash = baseHash + "stop";

            // For a visual id of abc, the stop key is unit_abc_stop, and its hash code is the
            // lookup id.
            int attackEmitHashID = attackEmitHash.GetHashCode();
            int attackImpactHashID = attackImpactHash.GetHashCode();
            int deployLandedHashID = deployLandedHash.GetHashCode();
            int deployFallHashID = deployFallHash.GetHashCode();
            int stopHashID = stopHash.GetHashCode();

            audioInfoAttackEmit = audioService.GetAudioInfo(attackEmitHashID);
            audioInfoAttackImpact = audioService.GetAudioInfo(attackImpactHashID);
            // With no impact sound the emit sound is reused for impact.
            if(audioInfoAttackImpact == null )
            {
                audioInfoAttackImpact = audioService.GetAudioInfo(attackEmitHashID);
            }
            // These are stored exactly as returned, so a missing entry leaves the field null, as
            // the impact check above shows can happen.
            audioInfoDeployLanded = audioService.GetAudioInfo(deployLandedHashID);
            audioInfoDeployFall = audioService.GetAudioInfo(deployFallHashID);
            audioInfoStop = audioService.GetAudioInfo(stopHashID);
        }
    }
}
