/*
 * Presents the match HUD unless it is already presented or being presented. It plays a move-up
 * sound at 0.4 volume and sends the brick to the HUD's off-screen marker. It clears the brick's
 * speech and plays its HUD-present animation. The brick is shown only when the current player is
 * the local player. It then plays the open-HUD sound at full volume, presents the HUD view and
 * turns the brick's engines off.
 */
using UnityEngine;

namespace RalveZa
{
    public class PresentMatchHudCommand : strange.extensions.command.impl.Command
    {
        /// <summary>
        /// Audio infos are stored in static fields, so they are looked up once on first use and
        /// then shared by every instance of this command.
        /// </summary>
        private static AudioInfoVO audioInfoMoveUpToHud;
        private static AudioInfoVO audioInfoOpenHud;

        [Inject] public IMatchHudService matchHudService { get; set; }
        [Inject] public IMatchPlayers matchPlayers { get; set; }

        [Inject] public BrickSetVisibilitySignal brickSetVisibilitySignal { get; set; }
        [Inject] public BrickMoveToMarkerSignal brickMoveToMarkerSignal { get; set; }
        [Inject] public BrickPlayAnimSignal brickPlayAnimSignal { get; set; }
        [Inject] public BrickClearSpeechSignal brickClearSpeechSignal { get; set; }
        [Inject] public BrickDeployedForHUDSignal brickDeployedForHudSignal { get; set; }
        [Inject] public BrickSetEnginesOnSignal brickSetEnginesOnSignal { get; set; }
        [Inject] public HideLoadingScreenSignal hideLoadingScreenSignal { get; set; }
        [Inject] public IAudioService audioService { get; set; }

        public PresentMatchHudCommand()
        {
        }

        public override void Execute()
        {
            // Do nothing if we are already presented or presenting
            var hudCanvasGroup = matchHudService.hudView.presentableView;
            PresentState state = hudCanvasGroup.state;
            // Presenting again while presented or mid-present would restart the animation and
            // sounds, so the command ends at once instead.
            if (state == PresentState.Presented || state == PresentState.Presenting)
            {
                Release();
                return;
            }

            audioService.PlayFX(audioInfoMoveUpToHud ?? (audioInfoMoveUpToHud = audioService.GetAudioInfo(-556779481)), 0.4f);

            brickMoveToMarkerSignal.Dispatch(
                new BrickMoveToMarkerParams(
                    matchHudService.hudView.playersContainerView.brickOffScreenMarker.id,
                    false));
            brickClearSpeechSignal.Dispatch(BrickClearSpeechType.Hard);
            brickPlayAnimSignal.Dispatch(BrickAnimID.MatchHudPresent);
            // The brick is visible only when the current player's id matches the local player's
            // id.
            brickSetVisibilitySignal.Dispatch(matchPlayers.currentPlayer.id == matchPlayers.localPlayer.id ? true : false);

            audioService.PlayFX(audioInfoOpenHud ?? (audioInfoOpenHud = audioService.GetAudioInfo(1805006784)), 1f);
            matchHudService.hudView.presentableView.PresentView();

            brickSetEnginesOnSignal.Dispatch(false);
            Release();
            Retain();
        }
    }
}
