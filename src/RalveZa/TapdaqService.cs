/*
 * Wraps the Tapdaq ad SDK. It decides at start whether rewarded videos are offered, tracks their
 * availability and relays reward and close events through signals. Start gates on device memory
 * and a random roll, then initializes the ad manager and subscribes to its static callbacks, which
 * OnDestroy removes. Once the SDK config loads, availability becomes LOADING and the rewarded
 * video tag is requested. Later events for tags listed in the settings move availability to
 * AVAILABLE or UNAVAILABLE, dispatching adAvailabilityChanged each time. The frame rate is capped
 * at 30 while an ad shows, and the battery-save setting is reapplied on close or reward.
 */
using System;
using System.Linq;
using UnityEngine;
using strange.extensions.signal.impl;

namespace RalveZa {

[ExecuteInEditMode]
public class TapdaqService : strange.extensions.mediation.impl.View, ITapdaqService
{
	[Inject]
	public IGraphicsOptionsService graphicsOptionsService { get; set; }

	private Signal<Tapdaq.TDVideoReward> _videoRewardValidatedSignal = new Signal<Tapdaq.TDVideoReward>();
	public Signal<Tapdaq.TDVideoReward> videoRewardValidatedSignal {
		get {
			return _videoRewardValidatedSignal;
		}
	}

	private Signal _videoRewardClosedSignal = new Signal();
	public Signal videoRewardClosedSignal {
		get {
			return _videoRewardClosedSignal;
		}
	}

	/// <summary>
	/// Changes made by the SDK callbacks are announced through adAvailabilityChanged. The
	/// INACCESSABLE set in Start is not dispatched.
	/// </summary>
	private AdAvailability _adAvailability;
	public AdAvailability adAvailability {
		get {
			return _adAvailability;
		}
	}

	private Signal<AdAvailability> _adAvailabilityChangedSignal = new Signal<AdAvailability>();
	public Signal<AdAvailability> adAvailabilityChanged {
		get {
			return _adAvailabilityChangedSignal;
		}
	}

	private bool configLoaded = false;
	private Tapdaq.TDSettings settings;

	protected override void Start()
	{
		base.Start();

		// Either gate leaves the SDK uninitialized and no callbacks subscribed: too little system
		// memory, or a roll above the showing probability. Example: with probability 0.7, a roll
		// of 0.8 excludes this session, so about 70% of eligible devices continue.
		if(SystemInfo.systemMemorySize < GameProperties.rewardedVideoMemoryMin) {
			_adAvailability = AdAvailability.INACCESSABLE;
			return;
		} else {
			if(UnityEngine.Random.Range(0f,1f) > GameProperties.rewardedVideoShowingProbability) {
				_adAvailability = AdAvailability.INACCESSABLE;
				return;
			}
		}

		Tapdaq.AdManager.Init();

		Tapdaq.TDCallbacks.TapdaqConfigLoaded += LoadConfig;
		Tapdaq.TDCallbacks.AdAvailable += AdAvailable;
		Tapdaq.TDCallbacks.AdNotAvailable += AdNotAvailable;
		Tapdaq.TDCallbacks.RewardVideoValidated += OnRewardVideoValidated;
		Tapdaq.TDCallbacks.AdWillDisplay += OnAdWillDisplay;
		Tapdaq.TDCallbacks.AdClosed += OnAdClosed;

		// Takes the first TDSettings asset under Resources/Tapdaq. The tag lookups and tag
		// filtering below depend on it.
		settings = Resources.LoadAll<Tapdaq.TDSettings> ("Tapdaq") [0];
	}

	void OnDestroy()
	{
		// Removing a handler that was never added leaves a C# event unchanged, so this also holds
		// when Start returned early.
		Tapdaq.TDCallbacks.TapdaqConfigLoaded -= LoadConfig;
		Tapdaq.TDCallbacks.AdAvailable -= AdAvailable;
		Tapdaq.TDCallbacks.AdNotAvailable -= AdNotAvailable;
		Tapdaq.TDCallbacks.RewardVideoValidated -= OnRewardVideoValidated;
		Tapdaq.TDCallbacks.AdWillDisplay -= OnAdWillDisplay;
		Tapdaq.TDCallbacks.AdClosed -= OnAdClosed;
	}

	private void LoadConfig () {
		Logger.Debug("Tapdaq config loaded!");
		
		// Set before the settings check, so failures after this point report UNAVAILABLE rather
		// than INACCESSABLE.
		configLoaded = true;
		if (settings == null) {
			settings = Resources.LoadAll<Tapdaq.TDSettings> ("Tapdaq") [0];
		}

		if (settings == null) {
			return;
		}

		_adAvailability = AdAvailability.LOADING;
		_adAvailabilityChangedSignal.Dispatch(_adAvailability);

		// Requests a rewarded video with the tag that the settings map to the reward video ad
		// type.
		LoadRewardedVideoInterstitial (settings.tags.GetTags () [Tapdaq.TDAdType.TD_AD_TYPE_REWARD_VIDEO]);
	}
	
	private void AdAvailable (Tapdaq.TDAdEvent e) {
		Logger.Debug("AdAvailable Type: "+ e.adType + " - Tag: "+ e.tag);
		if (settings == null) {
			return;
		}
		
		// Ignores events whose tag is absent from the settings, so they don't change availability.
		if (!settings.tags.tags.Contains (e.tag)) {
			return;
		}

		_adAvailability = AdAvailability.AVAILABLE;
		_adAvailabilityChangedSignal.Dispatch(_adAvailability);
	}
	
	private void AdNotAvailable (Tapdaq.TDAdEvent e) {
		Logger.Debug("AdNotAvailable Type: "+e.adType+ " - Tag: "+ e.tag);
		if (settings == null) {
			return;
		}
		if (!settings.tags.tags.Contains (e.tag))
			return;

		// Before the config has loaded, a failure means INACCESSABLE rather than UNAVAILABLE.
		_adAvailability = configLoaded ? AdAvailability.UNAVAILABLE : AdAvailability.INACCESSABLE;
		_adAvailabilityChangedSignal.Dispatch(_adAvailability);
	}

	#region ITapdaqService implementation

	public void LoadStaticInterstitial(string tag)
	{
		Tapdaq.AdManager.LoadInterstitialWithTag(tag);
	}

	public void LoadVideoInterstitial(string tag)
	{
		Tapdaq.AdManager.LoadVideoWithTag (tag);
	}

	public void LoadRewardedVideoInterstitial(string tag)
	{
		Logger.Debug("Load Rewarded video:"+ tag);
		Tapdaq.AdManager.LoadRewardedVideoWithTag (tag);
	}

	public void ShowStaticInterstitial(string tag)
	{
		Tapdaq.AdManager.ShowInterstitial(tag);
	}
		
	public void ShowVideoInterstitial(string tag)
	{
		Tapdaq.AdManager.ShowVideo (tag);
	}

	public void ShowRewardedVideoInterstitial(string tag, string url = "")
	{
		Logger.Debug("Showing Rewarded video:"+ tag + "url: "+url);

		// A null or empty url uses the tag-only overload.
		if(String.IsNullOrEmpty(url)) {
			Tapdaq.AdManager.ShowRewardVideo(tag);
		} else {
			Tapdaq.AdManager.ShowRewardVideo(tag, url);
		}
	}

	public bool IsRewardedVideoReadyWithTag(string tag)
	{
		var r = Tapdaq.AdManager.IsRewardedVideoReadyWithTag (tag);
		Logger.Debug("Video with tag "+tag+" ready: "+r.ToString());

		return r;
	}
	#endregion

	void OnAdWillDisplay (Tapdaq.TDAdEvent e)
	{	
		// Caps the frame rate while the ad is on screen. Close or reward reverts it through
		// ResetFramerate.
		UnityEngine.Application.targetFrameRate = 30;
		Logger.Log("Pausing game and setting target framerate: 30", GameLoggerLevel.LOADING);
	}

	void OnAdClosed (Tapdaq.TDAdEvent e)
	{	
		// A rewarded ad can fire both close and validation, so ResetFramerate may run twice for
		// one ad.
		_videoRewardClosedSignal.Dispatch();
		ResetFramerate();
	}

		
	void OnRewardVideoValidated (Tapdaq.TDVideoReward videoReward)
	{
		_videoRewardValidatedSignal.Dispatch(videoReward);
		ResetFramerate();
	}

	void ResetFramerate() {
		// Restores the frame behaviour by reapplying the stored battery-save preference instead of
		// a fixed frame rate.
		graphicsOptionsService.SetBatterySave(PlayerPrefsInt.IsSetAndActive(PlayerPrefsInt.GFX_BATTERY_SAVE.key), false);
	}
}

}
