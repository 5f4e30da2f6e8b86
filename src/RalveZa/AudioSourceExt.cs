/*
 * Wraps one pooled AudioSource for AudioService. Init readies it after spawning, and Play starts a
 * clip once it has loaded. Update polls for a pending stop and hands the source back to the
 * service, which despawns it.
 */
namespace RalveZa
{
	using UnityEngine;

	public class AudioSourceExt : MonoBehaviour
	{
		public const string NotInUse = "*** Not In Use ***";

		public AudioHandle handle;

		public AudioService audioService;
		public AudioSource source;

		/// <summary>
		/// Set while a stop is pending. Update does nothing without it, and the service's fade
		/// methods skip sources that have it set.
		/// </summary>
		public bool hasDelayStop;

		public bool isActive;
		public bool isMusic;
		public bool loop;
		public float volume;
		AudioInfoVO audioInfo;

		bool stopOnNotPlaying;
		bool stopAfterTime;
		float stopAfterTimer;

		public void Init(AudioService audioService, bool isMusic, float volume, bool loop, AudioInfoVO audioInfo)
		{
			this.audioService = audioService;
			source = GetComponent<AudioSource>();
			source.spatialBlend = 0f;
			hasDelayStop = false;

			isActive = false;
			this.isMusic = isMusic;
			this.volume = volume;
			this.loop = loop;
			this.audioInfo = audioInfo;

			stopOnNotPlaying = false;
			stopAfterTime = false;
		}

		public void Play(AudioClip clip)
		{
			gameObject.name = "Audio: " + clip.name + (isMusic ? " (Music)" : string.Empty);
			source.clip = clip;

			// The entry's volume scales the requested one: 0.8 and 0.5 play at 0.4.
			source.volume = audioInfo.volume * volume;

			source.loop = loop;
			source.mute = false;
			source.Play();

			// One-shot clips stop themselves once the source stops playing; looping clips run
			// until something stops them.
			if (!loop)
			{
				StopOnNotPlaying();
			}
			else
			{
				hasDelayStop = false;
			}

			isActive = true;

			Logger.Log("Play: " + clip.name + " volume: " + volume + " loop: " + (loop ? "true" : "false") + (string.IsNullOrEmpty(audioInfo.key) ? string.Empty : " : Key=" + audioInfo.key), GameLoggerLevel.AUDIO);
		}

		/// <summary>
		/// A positive time defers the stop to Update. Otherwise the clip is cleared and the handle
		/// detached, so the caller's handle reports not playing.
		/// </summary>
		public void Stop(float time)
		{
			if (time > 0f)
			{
				stopAfterTimer = time;
				stopAfterTime = true;
				hasDelayStop = true;
				return;
			}

			if (source != null)
			{
				source.clip = null;
			}

			isActive = false;
			gameObject.name = NotInUse;

			if (handle != null)
			{
				handle.sourceExt = null;
				handle = null;
			}
		}

		public void Fade(float volume, float time)
		{
			GoTween tween = new GoTween(source, time, new GoTweenConfig().floatProp("volume",  volume, false), (AbstractGoTween goTween) => 
			{
				Logger.Log("Fade complete: " + gameObject.name + " volume: " + volume, GameLoggerLevel.AUDIO_EXTRA);
			});
	
			Go.addTween(tween);
		}

		/// <summary>
		/// Mutes instead of pausing, so the playback position keeps advancing.
		/// </summary>
		public void Pause()
		{
			source.mute = true;
		}

		public void Unpause()
		{
			source.mute = false;
		}

		public float GetDuration()
		{
			return source.clip.length;
		}

		public void StopOnNotPlaying()
		{
			stopOnNotPlaying = true;
			hasDelayStop = true;
		}

		void Update()
		{
			if (!hasDelayStop)
			{
				return;
			}

			if (stopOnNotPlaying)
			{
				if (!source.isPlaying)
				{
					InternalStop();
				}
			}

			// Counts stopAfterTimer down once per frame and stops the source once the timer goes
			// below zero.
			if (stopAfterTime)
			{
				if (stopAfterTimer < 0f)
				{
					InternalStop();
				}
				else 
				{
					stopAfterTimer -= Time.fixedDeltaTime;
				}
			}
		}

		/// <summary>
		/// Calls back into the service with no time, so it despawns this source and removes it from
		/// its list.
		/// </summary>
		void InternalStop()
		{
			if (isMusic)
			{
				audioService.StopMusic(handle);
			}
			else
			{
				audioService.StopFX(handle);
			}
		}

		public float Duration()
		{
			if ((source != null) && (source.clip != null))
			{
				return source.clip.length;
			}

			return 0f;
		}

		public bool IsPlaying()
		{
			if (source == null)
			{
				return false;
			}

			return source.isPlaying;
		}
	}
}
