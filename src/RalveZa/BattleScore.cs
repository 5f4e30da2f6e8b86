/*
 * Fills the two score labels from the localized "{0}pts" pattern, inserting each side's points;
 * the versus label is left unchanged.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace RalveZa
{
	public class BattleScore : MonoBehaviour
	{
		public LocalizedLabel myScoreLocalizedLabel;
		public LocalizedLabel theirScoreLocalizedLabel;
		public LocalizedLabel vsLocalizedLabel;

		public void Init(string myPoints, string theirPoints)
		{
			myScoreLocalizedLabel.localizedText = string.Format(Localization.Get("{0}pts"),myPoints);
			theirScoreLocalizedLabel.localizedText = string.Format(Localization.Get("{0}pts"),theirPoints);
		}
	}
}
