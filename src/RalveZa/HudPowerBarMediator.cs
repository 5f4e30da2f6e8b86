/*
 * Connects one player's power bar view to match signals. Charge count changes raised by the view
 * are forwarded unchanged as a super power charges changed signal. An end-turn laser activation
 * for the view's own player plays one charge particle effect, chosen by power level, and restarts
 * every laser-moment tweener.
 */
using System;

namespace RalveZa
{
    public class HudPowerBarMediator : ListenerMediator
    {
        [Inject]
        public HudPowerBarView view { get; set; }

        [Inject]
        public IMatchCameraService matchCameraService { get; set; }

        [Inject]
        public TileSelectedSignal tileSelectedSignal { get; set; }

        [Inject]
        public SuperPowerNumChargesChangedSignal superPowerNumChargesChangedSignal { get; set; }

        [Inject]
        public HudEndTurnLaserActivatedSignal hudEndTurnLaserActivatedSignal { get; set; }

        public HudPowerBarMediator()
        {
        }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();
            RegisterListener<string, int>(view.chargesAvailableSignal, OnChargeCountChanged);
            RegisterListener<PlayerStateModel, int>(hudEndTurnLaserActivatedSignal, OnLaserActivated);
        }

        private void OnChargeCountChanged(string id, int value)
        {
            superPowerNumChargesChangedSignal.Dispatch(id, value);
        }

        public void OnLaserActivated(PlayerStateModel player, int powerLevel)
        {
            // Activations for other players are ignored, because each bar belongs to one player.
            if (view.associatedPlayer.id != player.id)
                return;
            
            if (view.chargeParticles.Count < 1)
                return;

            // Power levels past the last particle effect fall back to it: level 5 with three
            // effects plays index 2.
            int pipLevel = powerLevel;
            if (pipLevel >= view.chargeParticles.Count)
            {
                pipLevel = view.chargeParticles.Count - 1; // clamp to count
            }
            view.chargeParticles[pipLevel].Play();

            foreach (var tw in view.laserMomentTweeners)
            {
                // Resetting the factor first makes each tween replay from its start even if it has
                // already run.
                tw.tweenFactor = 0f;
                tw.PlayForward();
            }
        }
    }
}
