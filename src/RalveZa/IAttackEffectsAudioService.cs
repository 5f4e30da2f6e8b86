/*
 * Plays an attack effect sound, at full volume and unlooped by default.
 */
namespace RalveZa
{
		public interface IAttackEffectsAudioService
		{
				void PlayFX(AudioInfoVO audioInfo, float volume = 1f, bool loop = false);
		}
}
