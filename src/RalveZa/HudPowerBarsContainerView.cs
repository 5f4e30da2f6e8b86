/*
 * Holds both players' power bars, initialises them from the player models and the powers-mode
 * flag, maps a player to a bar, and picks an activation sound by power threshold. Awake sorts the
 * audio pairs, and the threshold lookup depends on that order.
 */
using strange.extensions.mediation.impl;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalveZa
{
	public class HudPowerBarsContainerView : View
	{
		public HudPowerBarView player1Bar;
		public HudPowerBarView player2Bar;
		public BasePresentableView presentable;

		[Header("Super Power Indicator")]
		public HudLaserMultiplierView multiplierView;
		public List<HudLaserPowerAudioPair> powerAudioPairs;
		public UISoundPlayer soundPlayer;

		public bool isPowersModeActive { get; private set; }

		protected override void Awake()
		{
			base.Awake();

			// Ascending order lets GetAudioKeyAtPower stop at the first threshold above the power.
			powerAudioPairs.Sort(this.SortHudLaserPowerAudioPairs);
		}

		public void Init(PlayerStateModel playerState1, PlayerStateModel playerState2, bool powersModeActive)
		{
			if (soundPlayer == null)
			{
				soundPlayer = this.gameObject.GetAndAddIfMissingComponent<UISoundPlayer>();
			}

			// Player one's bar is the one treated as the local player.
			InitProgressView(playerState1, player1Bar, true);
			InitProgressView(playerState2, player2Bar);

			this.isPowersModeActive = powersModeActive;
			this.presentable.SetVisible(powersModeActive, true);
		}

		void InitProgressView(PlayerStateModel playerModel, HudPowerBarView view, bool isLocalPlayer = false)
		{
			BuildingModel hq = playerModel.buildings.FirstOrDefault(b => b.associatedUnitBuilding.unitClass == "HQ");
			// A player without an HQ gets capacity -1, which keeps its bar hidden; with an HQ the
			// capacity is 3.
			int initialCharges = -1;
			if (hq != null)
			{
				initialCharges = 3; // to display pips
			}
			view.Init(playerModel, initialCharges, isLocalPlayer);
		}

		public HudPowerBarView GetPlayerPowerBarView(PlayerStateModel player)
		{
			// Any player that is not player one's maps to player two's bar.
			return player1Bar.associatedPlayer == player ? player1Bar : player2Bar;
		}

		[Serializable]
		public class HudLaserPowerAudioPair
		{
			public int threshold;
			[AudioKeyProperty]
			public string audioKey = string.Empty;
		}

		public int SortHudLaserPowerAudioPairs(HudLaserPowerAudioPair a, HudLaserPowerAudioPair b)
		{
			return a.threshold.CompareTo(b.threshold);
		}

		public void PlayAudioAtPower(int power)
		{
			if (soundPlayer != null)
			{
				string keyToPlay = GetAudioKeyAtPower(power);
				if (!string.IsNullOrEmpty(keyToPlay))
				{
					soundPlayer.PlaySound(keyToPlay);
				}
			}
		}

		public string GetAudioKeyAtPower(int power)
		{
			string keyToPlay = string.Empty;

			for (int i = 0; i < powerAudioPairs.Count; i++)
			{
				// Example: thresholds 0, 50 and 100 with power 75 return the key for 50; if none
				// is reached, the empty string makes PlayAudioAtPower play nothing.
				if (power >= powerAudioPairs[i].threshold)
				{
					keyToPlay = powerAudioPairs[i].audioKey;
				}
				else
				{
					break; // as list is sorted no need to continue
				}
			}
			return keyToPlay;
		}
	}
}
