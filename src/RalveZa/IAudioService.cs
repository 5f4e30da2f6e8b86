/*
 * Audio contract. It caches AudioInfoVO by string key or by key hash, plays effects and music and
 * returns an AudioHandle for each, switches each channel on or off, and stops or fades them.
 */
using UnityEngine;
using strange.extensions.promise.impl;

namespace RalveZa
{
		public interface IAudioService
		{
				void ClearCache();

				Promise Init();

				void PreLoadAudioInfo(AudioInfoVO audioInfo);

				AudioInfoVO GetAudioInfo(string audioKey);

				/// <summary>
				/// The hash-keyed lookup serves callers that hold key hashes, such as PlayRandomFX
				/// with its int array.
				/// </summary>
				AudioInfoVO GetAudioInfo(int audioKeyHash);

				void AddAudioInfo(string audioKey, AudioInfoVO audioInfo);

				AudioHandle PlayFX(AudioInfoVO audioInfo, float volume = 1f, bool loop = false);

				AudioHandle PlayFX_Depricated(string clipPath, float volume = 1f, bool loop = false);

				AudioHandle PlayRandomFX(int[] audioInfoKeyHashes, bool loop = false);

				AudioHandle PlayRandomFX(string[] audioInfoKeyHashes, bool loop = false);

				/// <summary>
				/// With additively set to true, music plays on top of what is already playing. The
				/// two fade methods default to a volume of 0 over 1 second.
				/// </summary>
				AudioHandle PlayMusic(AudioInfoVO audioInfo, float volume = 1f, bool loop = false, bool additively = false);

				bool GetFXActive();

				void SetFXActive(bool active);

				void StopFX(AudioHandle handle, float time = 0f);

				bool GetMusicActive();

				void SetMusicActive(bool active);

				void StopMusic(float fadeOutTime = 0f);

				void StopMusic(AudioHandle handle, float fadeOutTime = 0f);

				void FadePrimaryMusic(float volume = 0f, float time = 1f);

				void FadeSecondaryMusic(float volume = 0f, float time = 1f);
		}
}
