/*
 * Plays UI sound effects through the injected audio service, by key, by key hash or as a random
 * pick from a list; single sounds are looked up as an AudioInfoVO and played at that entry's own
 * volume.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using RalveZa;

namespace RalveZa
{
    public class UISoundPlayer : View
    {
        [Inject] public IAudioService audioService { get; set; }

        /// <summary>
        /// Named differently from the int overload of PlaySound and simply forwards the hash to it.
        /// </summary>
        public void PlaySoundByKeyHash(int audioKeyHash)
        {
            PlaySound(audioKeyHash);
        }

        public void PlaySound(string audioKey)
        {
            // A null or empty key plays nothing and skips the lookup.
            if (!string.IsNullOrEmpty(audioKey))
            {
                AudioInfoVO audioInfo = null;

                audioInfo = audioService.GetAudioInfo(audioKey);

                PlayAudioInfo(audioInfo);
            }
        }

        public void PlaySound(int audioKeyHash)
        {
            AudioInfoVO audioInfo = null;

            audioInfo = audioService.GetAudioInfo(audioKeyHash);

            PlayAudioInfo(audioInfo);
        }

        public void PlayRandomSound(string[] audioKeys)
        {
            // Only the random variants skip the call when no audio service has been injected.
            if (audioService != null)
            {
                audioService.PlayRandomFX(audioKeys, false);
            }
        }

        public void PlayRandomSound(int[] audioKeyHashes)
        {
            if (audioService != null)
            {
                audioService.PlayRandomFX(audioKeyHashes, false);
            }
        }

        private void PlayAudioInfo(AudioInfoVO audioInfo)
        {
            // A lookup that returns no entry plays nothing; the last argument to PlayFX is always
            // false here.
            if (audioInfo != null)
            {
                audioService.PlayFX(audioInfo, audioInfo.volume, false);
            }
        }
    }
}
