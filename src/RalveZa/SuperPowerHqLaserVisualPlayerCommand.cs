/*
 * Plays the HQ laser super power. It resolves the target building's view, tells the HUD which
 * laser tier fired, fades the music, frames the camera and runs the shared laser effect view. The
 * effect's impact callback applies the score or power-bar change, the damage animation and the HQ
 * health-bar update. PlayerSuperPowerVisuals sets commandResult and targetBuildingView before
 * PlayAttackAnimations starts, and OnLaserEffectImpact reads both. Audio infos are cached in
 * static fields on first use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

namespace RalveZa
{
    public class SuperPowerHqLaserVisualPlayerCommand : BaseSuperPowerVisualPlayerCommand<SuperPowerHqLaserCommandResult,SuperPowerLaserComponentModel>
    {
        [Inject] public IGameObjectService<BuildingModel> buidlingGameObjectService { get; set; }
        [Inject] public IAudioService audioService { get; set; }
        [Inject] public IMatchCameraService matchCameraService { get; set; }
        [Inject] public IMatchHudService matchHudService { get; set; }
        [Inject] public ISuperPowersService superPowersService { get; set; }

        [Inject] public HudEndTurnLaserActivatedSignal hudEndTurnLaserActivatedSignal { get; set; }

        [Inject] public HudUpdatePlayerScoreSignal hudUpdatePlayerScoreSignal { get; set; }

        [Inject] public HudDepletePowerBarSignal hudDepletePowerBarSignal { get; set; }
        
        [Inject (NamedInjection.HQ_LASER_EFFECT_VIEW)] public HqLaserEffectView laserEffectView { get; set; }

        protected BuildingView targetBuildingView;
        protected SuperPowerHqLaserCommandResult commandResult;
        protected BuildingModel buildingModel;
        
        /// <summary>
        /// Shared by all instances and filled lazily by the ?? assignments below, so each audio
        /// info is fetched once.
        /// </summary>
        public static AudioInfoVO audioInfoMood;
        public static AudioInfoVO audioInfoLaserEffect;
        public static AudioInfoVO audioInfoLaserImpact;
        
        protected override IEnumerator PlayerSuperPowerVisuals(SuperPowerHqLaserCommandResult result, PlayerCommandExecutionMode visualMode)
        {
            commandResult = result;
            
            buildingModel = commandResult.affectedTarget.targetBuilding;
            targetBuildingView = buidlingGameObjectService.GetGameObject(buildingModel, false).GetComponent<BuildingView>();

            yield return StartCoroutine(PlayAttackAnimations());
        }

        /// <summary>
        /// Wait before firing on a lethal shot; lethal shots skip the camera cut.
        /// </summary>
        static float KILLSHOT_FIRE_DELAY = 1f;


        protected IEnumerator PlayAttackAnimations()
        {
            var component = (SuperPowerLaserComponentModel)commandResult.baseSuperPowerComponent;
            var laserMultiplier = component.GetThresholdByObjectivePoints(commandResult.pointsUsedForLaser);
            // The tier index is the threshold's cost divided by 3, so a cost of 9 gives index 3.
            var laserIndex = laserMultiplier.costPoints / 3;

            hudEndTurnLaserActivatedSignal.Dispatch(commandResult.player, laserIndex);

            audioService.FadeSecondaryMusic(GameProperties.audioMusicSecondaryVolumeAttack, 0.3f);
            audioService.FadePrimaryMusic(GameProperties.audioMusicPrimaryVolumeAttack, 0.3f);
            audioService.PlayFX(audioInfoMood ?? (audioInfoMood = audioService.GetAudioInfo(-1312993353)));
            audioService.PlayFX(audioInfoLaserEffect ?? (audioInfoLaserEffect = audioService.GetAudioInfo(-811936388)));
            Vector3 buildingWorldPosition = targetBuildingView.transform.position;
            bool isKillShot = commandResult.affectedTarget.targetUnitFinalHealth <= 0;

            var prevCameraShot = MatchCameraShotId.Gameplay;
            // Remembers the active shot so it can be restored after the laser.
            prevCameraShot = matchCameraService.activeShotId;
            if(!isKillShot)
            {
                // With elaborate animations on, the HqLaser shot is used; otherwise the
                // LaserMoment shot is used. Either one waits 0.2 seconds before firing.
                if (superPowersService.AreElaborateAnimationsActive())
                {
                    matchCameraService.hqLaserCameraShot.Setup(buildingWorldPosition);
                    matchCameraService.CutToShot(MatchCameraShotId.HqLaser, false);
                    yield return new WaitForSeconds(0.2f);
                }
                else
                {
                    matchCameraService.laserMomentShot.Setup(buildingWorldPosition);
                    matchCameraService.CutToShot(MatchCameraShotId.LaserMoment, true);
                    yield return new WaitForSeconds(0.2f);
                }
            }
            else
            {
                yield return new WaitForSeconds(KILLSHOT_FIRE_DELAY);
            }

            // Awaits the whole effect, with OnLaserEffectImpact passed as its impact callback and
            // laserIndex choosing the variant.
            yield return StartCoroutine(laserEffectView.PlayEffectCoroutine(buildingWorldPosition, OnLaserEffectImpact, laserIndex));
            
            // The camera is restored only on non-lethal shots, because lethal shots never cut
            // away.
            if (!isKillShot)
            {
                matchCameraService.CutToShot(prevCameraShot, true);
            }            
            
            // Music returns to normal volume over 2 seconds, slower than the 0.3 second fade-in.
            audioService.FadeSecondaryMusic(GameProperties.audioMusicSecondaryVolumeNormal, 2f);
            audioService.FadePrimaryMusic(GameProperties.audioMusicPrimaryVolumeNormal, 2f);
        }

        private void OnLaserEffectImpact()
        {
            audioService.PlayFX(audioInfoLaserImpact ?? (audioInfoLaserImpact = audioService.GetAudioInfo(1502562941)));
            
            var initialHealth = commandResult.affectedTarget.targetUnitInitialHealth;
            var finalHealth = commandResult.affectedTarget.targetUnitFinalHealth;
            matchCameraService.hqLaserCameraShot.shaker.ShakeShakeRecursive(intensity: 1.0f);
            
            // Using 9 or more points empties the power bar. Fewer points update the score with
            // bonus plus used points against the bonus total, e.g. bonus 4 and 6 used dispatches
            // 10 and 4.
            if (commandResult.pointsUsedForLaser >= 9)
            {
                var points = commandResult.player.objectivesBonusPoints + commandResult.pointsUsedForLaser;
                hudDepletePowerBarSignal.Dispatch(commandResult.player, points);
            }
            else
            {
                var points = commandResult.player.objectivesBonusPoints + commandResult.pointsUsedForLaser;
                var pointsTotal = commandResult.player.objectivesBonusPoints;
                hudUpdatePlayerScoreSignal.Dispatch(commandResult.player, points, pointsTotal);
            }
            
            // Play Damaged Anim
            targetBuildingView.PlayDamagedAnim(finalHealth, initialHealth - finalHealth, false);
            // Only an HQ target also updates its owner's HUD health bar.
            if (targetBuildingView.associatedUnit.unitClass == GameProperties.CLASS_HQ_NAME)
            {
                var targetPlayer = targetBuildingView.associatedUnit.owner;
                var hudPlayerContainerView = matchHudService.hudView.GetPlayerContainerView(targetPlayer);
                hudPlayerContainerView.healthBar.UpdateHealth(
                    initialHealth,
                    finalHealth,
                    true);
            }
        }
    }
}
