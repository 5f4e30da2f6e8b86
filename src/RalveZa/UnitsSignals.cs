/*
 * Declares StrangeIoC signals for unit upgrade, recruit, equip, customize and try actions, plus
 * the payload for upgrade results. The payloads are nothing, a string, an EntityUpgrade, a
 * UnitModel, or a string or EntityUpgrade paired with a bool.
 */
using strange.extensions.signal.impl;

namespace RalveZa {
	public class UnitSlotClickedSignal:Signal{

	}

	public class UnitUpgradedSignalParams {
		public EntityUpgrade entityUpgrade { get; private set; }
		public bool success { get; private set; }

		public long unitTimerExpiration { get; private set; }

		/// <summary>
		/// unitTimerExpiration defaults to 0 when omitted. Every property has a private setter, so
		/// the result is fixed once the payload is built.
		/// </summary>
		public UnitUpgradedSignalParams(EntityUpgrade upgrade, bool success, long unitTimerExpiration = 0)
		{
			this.entityUpgrade = upgrade;
			this.success = success;
			this.unitTimerExpiration = unitTimerExpiration;
		}

	}

	public class UnitUpgradedSignal : Signal<UnitUpgradedSignalParams> {
	}

	public class UnitRecruitedSignal : Signal<string> { }

	public class UnitEquippedSignal : Signal<string, bool> { }

	public class ForceUnitRefreshSignal : Signal { }

	public class CustomizeUnitSignal : Signal<EntityUpgrade> { 
	}

	public class TryUnitSignal : Signal<UnitModel> {
	}


	public class UpgradeUnitButtonClickedSignal : Signal<EntityUpgrade> { }

	public class PreviewUnitUpgradeButtonClickedSignal : Signal<EntityUpgrade, bool> { }

	public class RecruitUnitButtonClickedSignal : Signal<string, bool> { }

	public class EquipUnitButtonClickedSignal : Signal<string> { }

}
