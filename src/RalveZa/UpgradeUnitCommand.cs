/*
 * Requests the next upgrade for the injected unit class and reports the result. Execute retains
 * the command, finds the class's current level and the upgrade after it, plays a sound and sends
 * the request. The callback updates the balance when one is returned. It then dispatches the
 * upgraded signal, with the returned upgrade and true or the original one and false. On success it
 * also updates badges and releases.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;

namespace RalveZa
{
	public class UpgradeUnitCommand : Command
	{
		/// <summary>
		/// Static cache: the audio info is fetched on first use and shared by all later instances.
		/// </summary>
		private static AudioInfoVO audioInfo;

		public UpgradeUnitCommand(){}

		[Inject]
		public EntityUpgrade paramEntityUpgrade { get; set; }

		[Inject]
		public IEntityUpgradeService entityUpgradeService { get; set; }

		[Inject]
		public UpdateBalanceSignal updateBalanceSignal {get; set;}

		[Inject]
		public UnitUpgradedSignal unitUpgradedSignal { get; set; }

		[Inject]
		public IBadgesService badgesService { get; set; }

		[Inject]
		public IAudioService audioService { get; set; }

		public override void Execute()
		{
			Retain();

			var currentUpgradeLevel = entityUpgradeService.GetCurrentUpgradeLevelForClass(paramEntityUpgrade.classId);
			var nextUpgradeForCurrentUnitClass = entityUpgradeService.GetNextUpgrade(currentUpgradeLevel);

			var upgradeData = new UpgradeEntryData();
			upgradeData.upgrade_id = nextUpgradeForCurrentUnitClass.entityId;

			// The assignment inside ?? fetches the audio info only while the cache is null.
			audioService.PlayFX(audioInfo ?? (audioInfo = audioService.GetAudioInfo(-1014694791)), 1f, false);
			entityUpgradeService.RequestUpgrade(upgradeData, UpgradeRequestCallback);
		}

		private void UpgradeRequestCallback(List<ItemVO> currencyBalance, EntityUpgrade upgrade)
		{
			//refresh balance of hard/soft currency
			if(currencyBalance!=null)
			{
				updateBalanceSignal.Dispatch(currencyBalance, false);
			}

			//trigger unit skin/visual confirmation popup
			if(upgrade != null)
			{
				// A non-null upgrade means success; the returned upgrade is reported, not the
				// injected one.
				unitUpgradedSignal.Dispatch(new UnitUpgradedSignalParams(upgrade, true));
			}
			else
			{
				// On failure the method returns here, before the badge update and before Release.
				unitUpgradedSignal.Dispatch(new UnitUpgradedSignalParams(paramEntityUpgrade, false));
				return;
			}

			badgesService.UpdateKnownBadges();

			Release();
		}
	}
}
