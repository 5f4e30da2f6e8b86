/*
 * Defines loading, checking and showing tagged rewarded video ads. It exposes the current ad
 * availability and signals for reward validation, ad closing and availability changes.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace RalveZa
{
	public interface ITapdaqService
	{
		void LoadRewardedVideoInterstitial( string tag );
		void ShowRewardedVideoInterstitial( string tag, string url = "" );
		bool IsRewardedVideoReadyWithTag ( string tag );

		Signal<Tapdaq.TDVideoReward> videoRewardValidatedSignal { get; }
		Signal videoRewardClosedSignal { get; }
		AdAvailability adAvailability { get; }
		Signal<AdAvailability> adAvailabilityChanged { get; }
	}
}
