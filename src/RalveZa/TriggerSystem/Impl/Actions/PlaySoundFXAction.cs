/*
 * Plays a one-shot sound effect looked up by audio info key at the given volume. A key with no
 * audio info plays nothing, and the action still completes at once.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[ TriggerActionAttribute ( "PlaySoundFX", "Play SFX", "Sound", "Plays a SFX.", "    Play ({0}) SFX with volume ({1})." ) ]
	public class PlaySoundFXAction : TriggerAction
	{
		public PlaySoundFXAction() :
			base() { }
		
		[Inject] public IAudioService audioService {get; set;}
		
		[ TriggerParam ( 0, "AudioInfo Key" ) ] private string audioInfoKey { get { return GetParamValue <string> ( 0 ); } }
		
		[ TriggerParam ( 1, "Volume" ) ] private float volume { get { return GetParamValue <float> ( 1 ); } }
		
		public override IEnumerator Execute()
		{
			AudioInfoVO audioInfoVO = audioService.GetAudioInfo ( audioInfoKey );
			if(audioInfoVO != null)
			{
				audioService.PlayFX(audioInfoVO, volume, false);
			}
			yield break;
		}


	}
}
