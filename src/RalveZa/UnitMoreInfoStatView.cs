/*
 * Shows one stat row: a name, a value and, when the stat changes, the new value together with
 * extra upgrade visuals.
 */
namespace RalveZa
{
	using UnityEngine;
	using strange.extensions.mediation.impl;

	public class UnitMoreInfoStatView : View
	{
		public LocalizedLabel statNameLabel;
		public LocalizedLabel statValueLabel;
		public LocalizedLabel statChangeLabel;

		public GameObject upgradeExtras;

		public void Init( string statName,  string statValue, string changeValue )
		{
			this.statNameLabel.SetLabel( statName );
			this.statValueLabel.SetLabel( statValue );

			// For example, value 10 with change 12 shows the extras, while a change of 10 or an
			// empty change hides them.
			bool showUpgradeInfo = !string.IsNullOrEmpty( changeValue ) && statValue != changeValue;

			this.upgradeExtras.SetActive( showUpgradeInfo );
			this.statChangeLabel.gameObject.SetActive( showUpgradeInfo );
			if( showUpgradeInfo )
			{
				this.statChangeLabel.SetLabel( changeValue );
			}
		}
	}
}
