/*
 * Plays sound effects and music through pooled AudioSourceExt objects and looks up each sound's
 * settings in a JSON table loaded from a bundle. PostConstruct must run first, because it builds
 * the pool and reads the on/off preferences; Init then loads the table, and lookups made before
 * that return the shared empty entry. A play call spawns a source, loads the clip, caches it and
 * plays it, and returns an AudioHandle the caller can stop it with. Effects come from bundles with
 * a Resources fallback, while music comes from Resources only. Effects and music are tracked in
 * separate lists, so each on/off switch mutes only its own kind, and sources go back to the pool
 * through StopFX or StopMusic.
 */
namespace RalveZa
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using PathologicalGames;
	using strange.extensions.promise.impl;

	/// <summary>
	/// Integer values of the kind GetAudioInfo(int) and PlayRandomFX(int[]) accept. A lookup
	/// succeeds only when some entry in audioInfoHashDB carries the same value. That value is
	/// either the entry's keyHash from the data or, where that is zero, its string key's
	/// GetHashCode() as computed in SetupAudioInfoDB.
	/// </summary>
	public class AudioKeyHashes
	{
		public const int BUTTON_DEFAULT_CLICK							= -749927491;
		public const int BUTTON_FAILURE									= 1509207421;
		public const int BRICK_MOVE_UP_TO_HUD							= -556779481;
		public const int BRICK_OPEN_HUD									= 1805006784;
		public const int BRICK_MOVE_TO_RESULT_VICTORY					= -719005948;
		public const int BRICK_MOVE_TO_RESULT_DEFEAT					= 704787969;
		public const int BRICK_CLICKED									= -34812375;
		public const int BRICK_MECHANICAL_SOUNDS						= 1931877462;
		public const int UI_SOFT_CURRENCY_TRAIL_START					= -1378413371;
		public const int UI_SOFT_CURRENCY_TRAIL_END					  	= -1310943746;
		public const int UI_HARD_CURRENCY_TRAIL_START					= 1235581604;
		public const int UI_HARD_CURRENCY_TRAIL_END					 	= 1131997085;
		public const int UI_CURRENCY_SPEND							 	= 25641904;
		public const int UI_SHOW_UNIT_INFO_DIALOG						= -2074128043;
		public const int UI_HIDE_UNIT_INFO_DIALOG						= 953844144;
		public const int GACHA_PART_1									= -104703934;
		public const int GACHA_PART_2									= -104703933;
		public const int GACHA_PART_3									= -104703932;
		public const int GACHA_PART_4									= -104703931;
		public const int GACHA_PART_5									= -104703930;
		public const int GARAGE_UNIT_PURCHASED							= 1156897440;
		public const int GARAGE_UNIT_CARD_SWAPPED						= -1591609217;
		public const int GARAGE_UNIT_UPGRADE_RUSH						= -1474086946;
		public const int GARAGE_UNIT_UPGRADE							= -1014694791;
		public const int DAILY_QUEST_REDEEMED							= 795492574;
		public const int PLAYER_LEVELUP									= -1293768255;
		public const int MATCH_UI_LOOT_TRAIL_START						= 181536419;
		public const int MATCH_UI_LOOT_TRAIL_END					  	= 1913022300;
		public const int MATCH_UI_LOOT_TRAIL_START_NEW_TURN				= -1672116776;
		public const int MATCH_UI_LOOT_TRAIL_END_NEW_TURN				= 589292863;
		public const int MATCH_UI_POINTS_TRAIL_START					= 283651102;
		public const int MATCH_UI_POINTS_TRAIL_END					 	= 214806423;
		public const int MATCH_UI_UNITINFO_EXPAND						= 894682198;
		public const int MATCH_UI_PAUSE_MENU_TOGGLE						= -515742022;
		public const int MATCH_HQ_KILLED				                = 2095312505;
		public const int MATCH_UI_ACHIVEMENT_SHOW						= 1649763323;
		public const int MATCH_UI_UNIT_ACHIVEMENT_HIDE					= -1237361465;
		public const int MATCH_BUILDING_SELECTED 					   	= 1486002124;
		public const int MATCH_ENEMY_BUILDING_SELECTED 					= 1486002126;
		public const int MATCH_UNIT_SELECTED							= -2024051204;
		public const int MATCH_ENEMY_UNIT_SELECTED						= -2024051205;
		public const int MATCH_UNIT_MOVE								= -326660174;
		public const int MATCH_UNIT_DEPLOY								= -654880632;
        public const int MATCH_UNIT_COLLECTED_LOOT                      = -1045690241;
        public const int MATCH_UNIT_SHOW_RANGE							= -1008227172;
		public const int MATCH_UNIT_FRENZY_EFFECT_LOOP					= 1556495208;
		public const int MATCH_UNIT_FRENZY_EFFECT_ENABLED				= -877613059;
		public const int MATCH_UNIT_CHARGE_EFFECT						= -1114744133;
		public const int MATCH_UNIT_ATTACK_MOOD							= 1945202573;
		public const int MATCH_UNIT_FOUNDRAISER_EFFECT					= 625725385;
		public const int MATCH_UNIT_LOAD								= -326690617;
		public const int MATCH_UNIT_DESELECT							= 182959303;
		public const int MATCH_UNIT_FT_MOVE								= -932655839;
		public const int MATCH_UNIT_FT_DEPLOY_MOVE						= -2115088167;
		public const int MATCH_UNIT_FT_ATTACK							= 1026911128;
		public const int MATCH_UNIT_FT_DEPLOY_ATTACK					= -1419189936;
		public const int MATCH_UNIT_FT_LOAD							 	= -932686282;
		public const int MATCH_UNIT_FT_DEPLOY_LOAD						= -2115118610;
		public const int MATCH_UNIT_FT_UNLOAD							= 1593728079;
		public const int MATCH_UNIT_CONFIRM_MOVE						= 1433807057;
		public const int MATCH_UNIT_CONFIRM_ATTACK						= -1134912696;
		public const int MATCH_UNIT_CONFIRM_UNLOAD						= -568095745;
		public const int MATCH_UNIT_CONFIRM_LOAD						= 1433776614;
		public const int MATCH_HQLASER_ANNOUNCE_SUPER					= -1604624540;
		public const int MATCH_HQLASER_ATTACK_MOOD						= -1312993353;
		public const int MATCH_HQLASER_LASER_EFFECT					 	= -811936388;
		public const int MATCH_HQLASER_IMPACT						 	= 1502562941;
		public const int MATCH_UNIT_LONGDEPLOY_EFFECT					= -1729812308;
		public const int MATCH_UNIT_UNLOAD								= -159990112;
		public const int MATCH_DISPLACEMENT_TELEPORT					= 10409338;
		public const int MATCH_END_TURN									= 1176077979;
		public const int MATCH_TURN_TRANSITION							= 566626269;
		public const int MUSIC_MATCH_TRACK_1							= -1419682519;
		public const int MUSIC_GARAGE_TRACK_1							= -1024290177;
		public const int MUSIC_GACHA_OPEN_TRACK_1						= -1234523453;
		public const int MUSIC_LOGIN_TRACK_1							= -867463475;
	}

	/// <summary>
	/// String keys for GetAudioInfo(string), which matches them exactly against the keys of the
	/// JSON table.
	/// </summary>
	public class AudioInfoKeys
	{
		public const string MUSIC_MATCH_TRACK_1						    = "music_match_track_1";
		public const string MUSIC_MATCH_TRACK_2						    = "music_match_track_2";
		public const string MUSIC_GARAGE_TRACK_1						= "music_garage_track_1";
		public const string MUSIC_GACHA_OPEN_TRACK_1					= "music_gacha_open_track_1";
		public const string MUSIC_LOGIN_TRACK_1						    = "music_login_track_1";
	}

	/// <summary>
	/// Caller-side reference to a playing source. AudioSourceExt.Stop clears sourceExt when the
	/// sound ends or is stopped, so a handle kept after that reports not playing instead of
	/// pointing at a pooled object that may already carry another sound.
	/// </summary>
	public class AudioHandle
	{
		public AudioSourceExt sourceExt;

		public AudioHandle(AudioSourceExt sourceExt)
		{
			this.sourceExt = sourceExt;
		}

		public float Duration()
		{
			return sourceExt.Duration();
		}

		public bool IsPlaying()
		{
			if (sourceExt == null)
			{
				return false;
			}

			return sourceExt.IsPlaying();
		}
	}

	public class AudioService : MonoBehaviour, IAudioService, IAttackEffectsAudioService
	{
		public const string audioResourcePath = "Assets/Resources/Sounds";

		[Inject]
		public IBundleService bundleService { get; set; }

		/// <summary>
		/// Static access to the instance that last ran PostConstruct; it is null until then.
		/// </summary>
		public static AudioService Instance = null;

		/// <summary>
		/// Shared sentinel that both GetAudioInfo overloads return on a miss. PlayFX and
		/// PreLoadAudioInfo compare against it by reference, so only this exact object is rejected
		/// as empty.
		/// </summary>
		AudioInfoVO empty = new AudioInfoVO();
		Dictionary<string, AudioInfoVO> audioInfoDB;
		/// <summary>
		/// Holds the same entries as audioInfoDB, keyed by hash. SetupAudioInfoDB rebuilds it from
		/// scratch, and AddAudioInfo is the only other method that adds to it.
		/// </summary>
		Dictionary<int, AudioInfoVO> audioInfoHashDB;
		public const string audioInfoDBName = "audioInfoDB";

		SpawnPool pool;
		string prefabName = "Prefabs/AudioSourceExt";
		GameObject prefab;

		/// <summary>
		/// Effect sources that SetFXActive mutes or unmutes and that StopFX removes. A source
		/// enters this list only if its clip was already assigned when PlayFX returned.
		/// </summary>
		List<AudioSourceExt> activeFX;
		bool fxActive = true;

		List<AudioSourceExt> activeMusic;
		/// <summary>
		/// The track most recently started non-additively; tracks started additively count as
		/// secondary for FadeSecondaryMusic.
		/// </summary>
		AudioSourceExt primaryMusic;
		bool musicActive = true;

		/// <summary>
		/// Clip caches. bundleCache is filled under the bundle name that the load callback reports,
		/// and resourcesCache under soundPath. Failed loads are not cached, so they are tried again
		/// on every play.
		/// </summary>
		Dictionary<string, AudioClip> bundleCache = new Dictionary<string, AudioClip>();
		Dictionary<string, AudioClip> resourcesCache = new Dictionary<string, AudioClip>();

		/// <summary>
		/// Replaces the dictionaries rather than clearing them. Loads still pending read the field
		/// only when they finish, so they add to the new dictionaries.
		/// </summary>
		public void ClearCache()
		{
			this.bundleCache = new Dictionary<string, AudioClip>();
			this.resourcesCache = new Dictionary<string, AudioClip>();
		}

		/// <summary>
		/// Must run before any other member, since it creates the dictionaries, lists and pool that
		/// the rest of the class dereferences.
		/// </summary>
		[PostConstruct]
		public void PostConstruct()
		{
			Instance = this;

			Logger.Debug("AudioService PostConstruct");

			audioInfoDB = new Dictionary<string, AudioInfoVO>();
			audioInfoHashDB = new Dictionary<int, AudioInfoVO>();
			prefab = Resources.Load(prefabName) as GameObject;


			// The pool's instances are parented under this object. Four are created up front, and
			// the count may grow without limit.
			pool = PoolManager.Pools.Create("audio_game_object_pool", gameObject);
			PrefabPool prefabPool = new PrefabPool(prefab.transform);
			prefabPool.preloadAmount = 4;
			prefabPool.limitInstances = false;
			pool.CreatePrefabPool(prefabPool);

			activeFX = new List<AudioSourceExt>();
			activeMusic = new List<AudioSourceExt>();

			AudioListener.volume = 1f;

			// A missing preference is written as 1, so audio starts on. Any stored value of zero
			// or less turns it off, for example 0 or -1.
			if (!PlayerPrefs.HasKey(PlayerPrefsInt.AUDIO_SOUNDFX_ON.key))
			{
				PlayerPrefs.SetInt(PlayerPrefsInt.AUDIO_SOUNDFX_ON.key, 1);
			}
			int soundFxOn = PlayerPrefs.GetInt(PlayerPrefsInt.AUDIO_SOUNDFX_ON.key);
			fxActive = soundFxOn <= 0 ? false : true;

			if (!PlayerPrefs.HasKey(PlayerPrefsInt.AUDIO_MUSIC_ON.key))
			{
				PlayerPrefs.SetInt(PlayerPrefsInt.AUDIO_MUSIC_ON.key, 1);
			}
			int musicOn = PlayerPrefs.GetInt(PlayerPrefsInt.AUDIO_MUSIC_ON.key);
			musicActive = musicOn <= 0 ? false : true;
		}

		/// <summary>
		/// Returns a promise that is dispatched once the audioInfoDB bundle's table is indexed, or
		/// failed when that bundle cannot be loaded.
		/// </summary>
		public Promise Init()
		{
			Promise IAudioInfoLoadPromise = new Promise();

			StartCoroutine(LoadAudioInfoDBFromBundle(IAudioInfoLoadPromise));

			return IAudioInfoLoadPromise;
		}

		/// <summary>
		/// Gets the audio info. If it cannot locate the key it will return an empty audio info
		/// object. Use .soundPath to determine if an empty audio info was returned.
		/// </summary>
		/// <returns>The audio info.</returns>
		/// <param name="audioKey">Audio key.</param>
		public AudioInfoVO GetAudioInfo(string audioKey)
		{
			AudioInfoVO audioInfo;
			if (audioInfoDB.TryGetValue(audioKey, out audioInfo))
			{
				return audioInfo;
			}

			return empty;
		}

		/// <summary>
		/// Unlike the string overload, this treats an entry whose soundPath is "NONE" as missing
		/// and returns the empty sentinel, so such a key plays nothing.
		/// </summary>
		public AudioInfoVO GetAudioInfo(int audioKeyHash)
		{
			AudioInfoVO audioInfo;
			if (audioInfoHashDB.TryGetValue(audioKeyHash, out audioInfo))
			{
				if (audioInfo.soundPath == "NONE")
				{
					return empty;
				}
				return audioInfo;
			}

			return empty;
		}

		/// <summary>
		/// Returns the live dictionary, not a copy. Entries added through it are not indexed in
		/// audioInfoHashDB, so hash lookups do not find them.
		/// </summary>
		public Dictionary<string, AudioInfoVO> GetAudioInfoDB()
		{
			return this.audioInfoDB;
		}

		/// <summary>
		/// Waits one frame at a time until injection has set bundleService, so an Init started
		/// before injection still reaches the bundle.
		/// </summary>
		IEnumerator LoadAudioInfoDBFromBundle(Promise initPromise)
		{
			while (bundleService == null)
			{
				yield return null;
			}

			bundleService.LoadBundle<TextAssetBundle>(audioInfoDBName, false,

				(string bundleName, TextAssetBundle textFileBundle) => {
					SetupAudioInfoDB(textFileBundle.textAsset);
					initPromise.Dispatch();
				},

				(string bundleName) => {
					initPromise.ReportFail(new Exception("Could not find audioInfoDB in bundle: " + audioInfoDBName));
				});
		}

		/// <summary>
		/// Rebuilds the hash index from the parsed table. With a null text asset, the existing
		/// audioInfoDB is kept and indexed again; a JSON text that parses to null yields an empty
		/// table.
		/// </summary>
		void SetupAudioInfoDB(TextAsset textAsset)
		{
			audioInfoHashDB = new Dictionary<int, AudioInfoVO>();

			if (textAsset != null)
			{
				this.audioInfoDB = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, AudioInfoVO>>(textAsset.text);
			}

			if (this.audioInfoDB == null)
			{
				this.audioInfoDB = new Dictionary<string, AudioInfoVO>();
			}
			else
			{
				foreach (KeyValuePair<string, AudioInfoVO> kvp in this.audioInfoDB)
				{
					int hash;
					// A zero keyHash means the data gave none, so the key's GetHashCode() is used
					// and written back onto the entry. For example, an entry with keyHash 0 is
					// indexed under its key's hash, while one with keyHash 5 is indexed under 5.
					if (kvp.Value.keyHash == 0)
					{
						hash = kvp.Key.GetHashCode();
						kvp.Value.keyHash = hash;
					}
					else
					{
						hash = kvp.Value.keyHash;
					}

					// Add throws when two entries share a hash, which stops the indexing before
					// initPromise.Dispatch is reached.
					audioInfoHashDB.Add(hash, kvp.Value);
				}
			}
		}

		/// <summary>
		/// Internal audio info added (not from audioInfoDB). Currently used for testing only
		/// </summary>
		/// <param name="audioKey">Audio key.</param>
		/// <param name="audioInfo">Audio info.</param>
		public void AddAudioInfo(string audioKey, AudioInfoVO audioInfo)
		{
			// Adding to audioInfoDB first means a duplicate key throws before audioInfo is
			// changed. The key and hash are then overwritten so that both lookup overloads find
			// the entry.
			this.audioInfoDB.Add(audioKey, audioInfo);
			audioInfo.key = audioKey;
			audioInfo.keyHash = audioKey.GetHashCode();
			audioInfoHashDB.Add(audioInfo.keyHash, audioInfo);
		}

		/// <summary>
		/// Gets the FX state.
		/// </summary>
		/// <returns><c>true</c>, if FX are active, <c>false</c> otherwise.</returns>
		public bool GetFXActive()
		{
			return fxActive;
		}

		/// <summary>
		/// Sets the FX state.
		/// </summary>
		/// <param name="active">If set to <c>true</c> active.</param>
		public void SetFXActive(bool active)
		{
			// Turning FX off only mutes the sources, so they keep advancing. One-shot effects
			// still reach their end and are despawned while FX are off.
			fxActive = active;
			if (!active)
			{
				foreach (AudioSourceExt element in activeFX)
				{
					element.Pause();
				}
			}
			else 
			{
				foreach (AudioSourceExt element in activeFX)
				{
					element.Unpause();
				}
			}
		}

		/// <summary>
		/// The attack effects play their sounds here, without a handle.
		/// </summary>
		void IAttackEffectsAudioService.PlayFX(AudioInfoVO audioInfo, float volume, bool loop)
		{
			PlayFX(audioInfo, volume, loop);
		}

		/// <param name="audioInfo">Audio info.</param>
		/// <param name="volume">Volume.</param>
		public AudioHandle PlayFX(AudioInfoVO audioInfo, float volume = 1f, bool loop = false)
		{
			// Rejects null and the shared empty sentinel, so a failed lookup plays nothing and
			// returns null.
			if ((audioInfo == null) || (audioInfo == empty))
			{
				return null;
			}

			AudioSourceExt audioSourceExt = InternalPlay(false, audioInfo, volume, loop);
			if (audioSourceExt == null)
			{ 
				// Audio clip is probably missing (can not find it in the bundle) but this stops app from crashing
				return null;
			}
			// With FX off the sound still starts, only muted, so turning FX on mid-sound makes it
			// audible from its current position.
			if (!fxActive)
			{
				audioSourceExt.Pause();
			}

			AudioHandle handle = new AudioHandle(audioSourceExt);
			// The clip is set here only if it loaded during InternalPlay: from a cache, from
			// Resources, or from a bundle load whose callback ran before LoadBundle returned.
			// Otherwise the handle is returned without being attached to the source or tracked.
			if (audioSourceExt != null && audioSourceExt.source.clip != null)
			{
				audioSourceExt.handle = handle;
				activeFX.Add(audioSourceExt);
			}

			return handle;
		}

		/// <param name="clipPath">Clip path.</param>
		/// <param name="volume">Volume.</param>
		public AudioHandle PlayFX_Depricated(string clipPath, float volume = 1f, bool loop = false)
		{
			// Plays a path without consulting audioInfoDB by wrapping it in a new AudioInfoVO,
			// which never matches the empty sentinel.
			return PlayFX(new AudioInfoVO(string.Empty, clipPath, 1f), volume, loop);
		}

		public AudioHandle PlayFX_Depricated(string clipPath, string backupPath, bool loop = false)
		{
			// Tries clipPath as a table key, then backupPath. If both miss, the empty sentinel
			// reaches PlayFX, which returns null.
			AudioInfoVO audioInfoVO = GetAudioInfo(clipPath);
			if (audioInfoVO == null || audioInfoVO == empty)
			{
				audioInfoVO = GetAudioInfo(backupPath);
				if (audioInfoVO == null)
				{
					Logger.Warn("Attempt to PlayMusic with a null AudioInfo");
					return null;
				}
			}
			// The entry's own volume is passed as the volume argument, and AudioSourceExt.Play
			// multiplies it by audioInfo.volume again. An entry volume of 0.5 therefore plays at
			// 0.25.
			return(PlayFX(audioInfoVO, audioInfoVO.volume, loop));
		}

		/// <summary>
		/// Hash-keyed form of the overload above, with the same fallback and the same volume
		/// handling.
		/// </summary>
		public AudioHandle PlayFX_Depricated(int clipHash, int backupClipHash, bool loop = false)
		{
			AudioInfoVO audioInfoVO = GetAudioInfo(clipHash);
			if (audioInfoVO == null || audioInfoVO == empty)
			{
				audioInfoVO = GetAudioInfo(backupClipHash);
				if (audioInfoVO == null)
				{
					Logger.Warn("Attempt to PlayMusic with a null AudioInfo");
					return null;
				}
			}
			return (PlayFX(audioInfoVO, audioInfoVO.volume, loop));
		}

		public AudioHandle PlayRandomFX(int[] audioInfoKeyHashes, bool loop = false) // Takes the key hash value of the key
		{
			// Random.Range with ints excludes the upper bound, so the index runs from 0 to Length
			// - 1; a Length of 3 gives 0, 1 or 2. An empty array gives index 0, and the access
			// throws.
			int index = UnityEngine.Random.Range(0, audioInfoKeyHashes.Length);
			AudioInfoVO audioInfoVO = GetAudioInfo(audioInfoKeyHashes[index]);
			return (PlayFX(audioInfoVO, audioInfoVO.volume, loop));
		}

		public AudioHandle PlayRandomFX(string[] audioInfoKeys, bool loop = false) // Takes a key in a string format
		{
			int index = UnityEngine.Random.Range(0, audioInfoKeys.Length);
			// A key missing from the table yields the empty sentinel, so nothing plays and null is
			// returned.
			AudioInfoVO audioInfoVO = GetAudioInfo(audioInfoKeys[index]);
			return (PlayFX(audioInfoVO, audioInfoVO.volume, loop));
		}


		/// <summary>
		/// A null handle, or one already detached by an earlier stop, does nothing. A positive time
		/// only schedules the stop; AudioSourceExt.Update later calls back here with time 0, which
		/// performs the despawn.
		/// </summary>
		public void StopFX(AudioHandle handle, float time = 0f)
		{
			if (handle == null)
			{
				return;
			}

			AudioSourceExt audioSourceExt = handle.sourceExt;
			if (audioSourceExt == null)
			{
				return;
			}

			if (time > 0f)
			{
				audioSourceExt.Stop(time);
				return;
			}

			if ((audioSourceExt.source != null) && (audioSourceExt.source.clip != null))
			{
				Logger.Log("StopFX: " + audioSourceExt.source.clip.name, GameLoggerLevel.AUDIO_EXTRA);
			}
			else 
			{
				Logger.Log("StopFX: nothing to stop!", GameLoggerLevel.AUDIO_EXTRA);
			}

			// Stop(0) detaches the handle first, so the pooled object cannot be reached through it
			// once it is reused. The local reference keeps the despawn and the list removal
			// working.
			audioSourceExt.Stop(0f);
			pool.Despawn(audioSourceExt.transform);
			activeFX.Remove(audioSourceExt);
		}


		public bool GetMusicActive()
		{
			return musicActive;
		}

		/// <summary>
		/// Mutes or unmutes every tracked track without stopping any of them.
		/// </summary>
		public void SetMusicActive(bool active)
		{
			musicActive = active;
			if (!active)
			{
				PauseMusic();
			}
			else
			{
				UnpauseMusic();
			}
		}


		/// <param name="audioInfo">Audio info.</param> 
		/// <param name="volume">Volume.</param>
		/// <param name="additively">If set to <c>true</c> additively.</param>
		public AudioHandle PlayMusic(AudioInfoVO audioInfo, float volume = 1f, bool loop = false, bool additively = false)
		{
			if (audioInfo == null)
			{
				Logger.Warn("Attempt to PlayMusic with a null AudioInfo");
				return null;
			}

			// A non-additive play fades out all current tracks and stops them over one second
			// before the new one starts.
			if (!additively)
			{
				StopMusic(1);
			}

			// Music loads synchronously from Resources, so the clip is already set here if the
			// load worked. On failure the source has already been despawned and is not tracked,
			// though a handle to it is still returned.
			AudioSourceExt audioSourceExt = InternalPlay(true, audioInfo, volume, true);
			AudioHandle handle = new AudioHandle(audioSourceExt);
			if ((audioSourceExt != null) && (audioSourceExt.source.clip != null))
			{
				if (!additively)
				{
					// Only non-additive tracks become primary; additive ones stay secondary for
					// FadeSecondaryMusic.
					primaryMusic = audioSourceExt;
				}

				if (!musicActive)
				{
					audioSourceExt.Pause();
				}


				audioSourceExt.handle = handle;
				activeMusic.Add(audioSourceExt);
			}

			return handle;
		}

		void PauseMusic()
		{
			Logger.Log("PauseMusic", GameLoggerLevel.AUDIO_EXTRA);
			foreach (AudioSourceExt element in activeMusic)
			{
				element.Pause();
			}
		}

		void UnpauseMusic()
		{
			Logger.Log("UnpauseMusic", GameLoggerLevel.AUDIO_EXTRA);
			foreach (AudioSourceExt element in activeMusic)
			{
				element.Unpause();
			}
		}

		/// <summary>
		/// Stops all music tracks
		/// </summary>
		/// <param name="time">Time. If 0 then sound will cut off abruptly</param>
		public void StopMusic(float time = 0f)
		{
			// The fades must come before the stop calls below. Scheduling a delayed stop sets
			// hasDelayStop, and both fade methods skip sources that have it set.
			if (time != 0f)
			{
				FadePrimaryMusic(0f, time);
				FadeSecondaryMusic(0f, time);
			}

			// Need to copy the list here since StopMusic() may remove the item
			// from the activeMusic list, which would cause an exception in the loop.
			List<AudioSourceExt> copyOfActiveMusic = new List<AudioSourceExt>(activeMusic);

			foreach (AudioSourceExt element in copyOfActiveMusic)
			{
				StopMusic(element, time);
			}
		}

		public void StopMusic(AudioHandle handle, float time = 0f)
		{
			// A handle already detached by an earlier stop has no source, so nothing happens.
			AudioSourceExt audioSourceExt = handle.sourceExt;
			if (audioSourceExt != null)
			{
				StopMusic(audioSourceExt, time);
			}
		}

		/// <summary>
		/// With time 0 the track is cut, despawned and removed at once. A positive time only
		/// schedules the stop, and AudioSourceExt.Update later calls StopMusic(handle) with time 0
		/// to finish it.
		/// </summary>
		void StopMusic(AudioSourceExt sourceExt, float time)
		{
			if (time == 0f)
			{
				Logger.Log("StopMusic: " + sourceExt.source.clip.name + " time: " + time, GameLoggerLevel.AUDIO_EXTRA);
			}
			sourceExt.Stop(time);

			if (time == 0f)
			{
				pool.Despawn(sourceExt.transform);
				activeMusic.Remove(sourceExt);
			}
		}

		public void FadePrimaryMusic(float volume = 0f, float time = 1f)
		{
			// Sources already scheduled to stop are skipped, so a later fade cannot override the
			// fade-out of a stopping track.
			if ((primaryMusic == null) || (primaryMusic.hasDelayStop))
			{
				return;
			}

			primaryMusic.Fade(volume, time);
			Logger.Log("FadePrimaryMusic: volume: " + volume + " time: " + time, GameLoggerLevel.AUDIO_EXTRA);
		}

		public void FadeSecondaryMusic(float volume = 0f, float time = 1f)
		{
			foreach (AudioSourceExt element in activeMusic)
			{
				if ((element != primaryMusic) && (!element.hasDelayStop))
				{
					element.Fade(volume, time);
				}
			}
			Logger.Log("FadeSecondaryMusic: volume: " + volume + " time: " + time, GameLoggerLevel.AUDIO_EXTRA);
		}

		AudioSourceExt InternalPlay(bool isMusic, AudioInfoVO audioInfo, float volume, bool loop)
		{
			// An entry without a soundPath, such as the empty sentinel, spawns nothing and returns
			// null.
			if (string.IsNullOrEmpty(audioInfo.soundPath))
			{
				Logger.Log("InternalPlay: AudioInfo without a path: " + audioInfo.key, GameLoggerLevel.AUDIO_EXTRA);
				return null;
			}

			// The source is spawned before the clip loads, so the caller gets it back even when
			// loading finishes later. onComplete either plays the clip into it or returns it to
			// the pool when loading found nothing.
			AudioSourceExt audioSourceExt = GetAudioSourceExt(isMusic, volume, loop, audioInfo);
			Action<AudioClip> onComplete = (AudioClip audioClip) => {
				if (audioClip != null)
				{
					audioSourceExt.Play(audioClip);
				}
				else
				{
					pool.Despawn(audioSourceExt.transform);
				}
			};

			// Music comes only from Resources; effects try a bundle first and fall back to
			// Resources.
			if (isMusic) 
			{
				LoadAudioClipFromResource(audioInfo, onComplete);
			}
			else
			{
				LoadAudioClipFromBundle(audioInfo, onComplete);
			}

			return audioSourceExt;
		}

		/// <summary>
		/// Warms the caches for a sound without playing it, by loading with no callback.
		/// </summary>
		public void PreLoadAudioInfo(AudioInfoVO audioInfo)
		{
			if ((audioInfo == null) || (audioInfo == empty))
			{
				return;
			}

			LoadAudioClipFromBundle(audioInfo, null);
		}

		/// <summary>
		/// Callback of type Action(AudioClip)
		/// </summary>
		/// <param name="onComplete">Callback of type Action(AudioClip).</param>
		void LoadAudioClipFromBundle(AudioInfoVO audioInfo, Action<AudioClip> onComplete)
		{
			string clipPath = audioInfo.soundPath;
			AudioClip audioClip;
			if (bundleCache.TryGetValue(clipPath, out audioClip))
			{
				if (onComplete != null)
				{
					onComplete(audioClip);
				}

				return;
			}

			// Also checks resourcesCache, where clips that earlier fell back to Resources are kept
			// under their soundPath.
			if (resourcesCache.TryGetValue(clipPath, out audioClip))
			{
				if (onComplete != null)
				{
					onComplete(audioClip);
				}

				return;
			}

			bundleService.LoadBundle<AudioAssetBundle>(clipPath, false, 

				(string bundleName, AudioAssetBundle audioBundle) => {
					if (audioBundle.audioClipAsset != null)
					{
						bundleCache.Add(bundleName, audioBundle.audioClipAsset);
						if (onComplete != null)
						{
							onComplete(audioBundle.audioClipAsset);
						}
					}
				},

				(string bundleName) => {
					Logger.Log("LoadAudioClipFromBundle: Could not load audioBundle: " + audioInfo.soundPath + " : " + audioInfo.key + " (trying sound resource)", GameLoggerLevel.AUDIO_EXTRA);
					// Fall back to loading the sound from the resources folder
					LoadAudioClipFromResource(audioInfo, onComplete);
				});
		}

		/// <summary>
		/// Callback of type Action(AudioClip)
		/// </summary>
		/// <param name="onComplete">Callback of type Action(AudioClip).</param>
		void LoadAudioClipFromResource(AudioInfoVO audioInfo, Action<AudioClip> onComplete)
		{
			AudioClip audioClip;
			if (resourcesCache.TryGetValue(audioInfo.soundPath, out audioClip))
			{
				if (onComplete != null)
				{
					onComplete(audioClip);
				}

				return;
			}

			// Looks under the Sounds folder of Resources, so a soundPath of a/b loads Sounds/a/b.
			audioClip = Resources.Load<AudioClip>("Sounds/" + audioInfo.soundPath);
			if (audioClip != null)
			{
				resourcesCache.Add(audioInfo.soundPath, audioClip);
				if (onComplete != null)
				{
					onComplete(audioClip);
				}
			}
			else
			{
				Logger.Warn("LoadAudioClipFromResource: Could not load sound resource: " + audioInfo.soundPath + " : " + audioInfo.key);
				// Reporting null lets InternalPlay return the spawned source to the pool.
				if (onComplete != null)
				{
					onComplete(null);
				}
			}
		}

		AudioSourceExt GetAudioSourceExt(bool isMusic, float volume, bool loop, AudioInfoVO audioInfo)
		{
			// Spawns under this object's transform. Init then resets the per-use fields, since
			// pooled instances keep state from their previous sound.
			GameObject go = pool.Spawn(prefab.transform, transform).gameObject;
			AudioSourceExt audioSourceExt = go.GetComponent<AudioSourceExt>();
			audioSourceExt.Init(this, isMusic, volume, loop, audioInfo);

			return audioSourceExt;
		}
	} 
}
