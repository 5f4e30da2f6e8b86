/*
 * Plays each received unit emote. It plays the emote's sound when one is known, then asks the view
 * for a bubble, marked local when the unit belongs to the local player. LateUpdate pins every
 * active bubble above its stored tile, using the same screen projection as the emote menu.
 */
using UnityEngine;

namespace RalveZa
{
    public class UnitEmotesPlaybackMediator : ListenerMediator
    {
        [Inject]
        public UnitEmotesPlaybackView view { get; set; }

        [Inject]
        public ShowUnitEmoteSignal showUnitEmoteSignal { get; set; }
        [Inject]
        public IMatchCameraService matchCameraService { get; set; }
        [Inject]
        public IMatchGridService matchGridService { get; set; }

        [Inject]
        public IAudioService audioService { get; set; }

        [Inject]
        public IMatchPlayers matchPlayers { get; set; }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();

            RegisterListener(showUnitEmoteSignal, OnUnitEmoteReceived);
        }

        private void OnUnitEmoteReceived(UnitModel unit, EmoteComponentModel emoteComponent)
        {
            // The sound is skipped when the id is empty or the lookup returns null; the bubble is
            // still shown.
            if (!string.IsNullOrEmpty(emoteComponent.soundId))
            {
                AudioInfoVO audioInfo = audioService.GetAudioInfo(emoteComponent.soundId);
                if (audioInfo != null)
                {
                    audioService.PlayFX(audioInfo, 1);
                }
            }

            // The local flag makes the view delay the bubble by localDelay.
            bool local = unit.owner.id == matchPlayers.localPlayer.id;
            view.ShowEmote(unit, emoteComponent, local);
        }

        private void LateUpdate()
        {
            foreach(var emoteView in view.activeEmotes)
            {
                // The tile is the one stored when the bubble was shown, so the bubble stays there
                // even if the unit later moves.
                Vector3 transformPos = matchGridService.TileToWorld(emoteView.tile.position);
                transformPos.x += view.worldOffset.x;
                transformPos.z += view.worldOffset.y;

                Vector2 screenPos = matchCameraService.matchCamera.WorldToScreenPoint(transformPos);
                Vector3 pos = UISceneRoot.instance.uiCamera.GetComponent<Camera>().ScreenToWorldPoint(screenPos);
                emoteView.transform.position = new Vector3(pos.x, pos.y, transform.position.z);
            }
        }
    }
}
