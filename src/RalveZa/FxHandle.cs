/*
 * Wraps an instantiated effect object: its root particle system with all child systems, plus
 * optional audio played through AudioService. Play activates and starts every system and starts
 * the audio. Stop halts them and releases the audio handle, so a later Play can start the audio
 * again.
 */
using UnityEngine;

namespace RalveZa
{
	public class FxHandle
	{
		public GameObject gameObject;
		public ParticleSystem rootEffect;
		public ParticleSystem[] effects;
		
		private AudioInfoVO audioInfo;
		private AudioHandle audioHandle;
		public string debug_name;
		
		public FxHandle(GameObject gameObject, ParticleSystem rootEffect, AudioInfoVO audioInfo)
		{
			this.gameObject = gameObject; 
			this.rootEffect = rootEffect;
			// GetComponentsInChildren includes the root's own system; with no root, effects stays
			// null and only audio is handled.
			if(rootEffect != null)
				effects = rootEffect.GetComponentsInChildren<ParticleSystem>();
			this.audioInfo = audioInfo; 
		}
		
		public void Play()
		{
			if(effects != null)
			{
				for(int i=0; i<effects.Length; ++i)
				{
					effects[i].gameObject.SetActive(true); 
					effects[i].Play();	
				}
			}
			
			// Audio starts only when no handle is held, so repeated Play calls do not stack sounds
			// until Stop.
			if(audioHandle == null) audioHandle = AudioService.Instance.PlayFX(audioInfo);
		}
		
		public void Stop()
		{
			if(effects != null)
			{
				for(int i=0; i<effects.Length; ++i)
				{
					if(effects[i] != null)
						effects[i].Stop();	
				}
			}
			
			if(audioHandle != null)
			{
				AudioService.Instance.StopFX(audioHandle, 0);
				audioHandle = null;
			}
		}
		
		public bool IsPlaying()
		{
			bool playing = false; 
			if(effects != null)
			{
				for(int i=0; i<effects.Length; ++i)
				{
					// True if any system is playing; null entries count as not playing.
					playing |= effects[i] != null ? effects[i].isPlaying : false;	
				}
			}
			
			return playing;
		}
		
		public void Destroy()
		{
			Stop (); 
			// Destroys only the root ParticleSystem component, not its GameObject.
			if(rootEffect != null) Object.Destroy(rootEffect);
		}
		
		public bool IsLoop()
		{
			bool loop = false; 
			if(effects != null)
			{
				for(int i=0; i<effects.Length; ++i)
				{
					loop |= effects[i].loop;	
				}
			}
			return loop; 
		}
		
		/// <summary>
		/// Gives the longest system duration, for example 1.2 from durations 1.2 and 0.8. Audio
		/// duration is used only when there are no particle systems.
		/// </summary>
		public float Duration()
		{
			float duration = 0;  
			if(effects != null)
			{
				for(int i=0; i<effects.Length; ++i)
				{
					duration = Mathf.Max(duration,  effects[i].duration);	
				}
			}
			else if(audioHandle != null)
			{
				return audioHandle.Duration(); 
			}
			return duration; 
		}
	}
}
