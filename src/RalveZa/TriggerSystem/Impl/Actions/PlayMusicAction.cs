/*
 * Plays music picked at random from a comma-separated list of audio keys. If the chosen key finds
 * no audio info, a fixed integer key is looked up instead, and nothing plays if that also fails.
 */
using System;
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[ TriggerActionAttribute ( "PlayMusic", "Play music", "Sound", "Plays music.", "    Play ({0}) at ({1}) volume." ) ]
	public class PlayMusicAction : TriggerAction
	{
		public PlayMusicAction() :
			base() { }
		
		[Inject] public IAudioService audioService {get; set;}
		
		[ TriggerParam ( 0, "AudioInfo Keys" ) ] private string audioInfoKeys { get { return GetParamValue <string> ( 0 ); } }
		
		[ TriggerParam ( 1, "Volume" ) ] private float volume { get { return GetParamValue <float> ( 1 ); } }
		
		public override IEnumerator Execute()
		{
			// Keys are not trimmed: "a, b" yields "a" and " b".
			string[] keys = audioInfoKeys.Split(',');
			AudioInfoVO audioInfoVO = null;

			if (keys.Length > 0)
			{
				// The integer upper bound is exclusive, so with three keys the index is 0, 1 or 2.
				int index = UnityEngine.Random.Range(0, keys.Length);
				audioInfoVO = audioService.GetAudioInfo(keys[index]);
			}
			if(audioInfoVO == null)
			{
				audioInfoVO = audioService.GetAudioInfo(-1419682519);
			}
			
			if(audioInfoVO != null)
			{
				audioService.PlayMusic(audioInfoVO, volume, false, false);
			}

			yield break;
		}


	}
}
