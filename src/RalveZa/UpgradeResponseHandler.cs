using System.Collections.Generic;

namespace RalveZa
{
	/// <summary>
	/// Callback signature receiving a list of currency items and the entity upgrade.
	/// </summary>
	public delegate void UpgradeResponseHandler(List<ItemVO> currency, EntityUpgrade upgrade);
}
