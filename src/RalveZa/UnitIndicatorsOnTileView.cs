/*
 * Groups the indicators shown on a unit's tile. Awake turns on the health bar, attack preview
 * icons and points preview, and turns off the ready, entrenched and evasion indicators. SetVisible
 * shows or hides the whole group at once.
 */
using RalveZa;
using UnityEngine;

namespace RalveZa
{
	public class UnitIndicatorsOnTileView : MonoBehaviour
	{
		[SerializeField]
		public UnitHealthBarView healthBar;
		[SerializeField]
		public UnitAttackPreviewIconsOnSelectionView attackPreviewIcons;
		[SerializeField]
		public UnitPointsPreviewView pointsPreview;
		[SerializeField]
		public GameObject unitReadyIndicator;
		[SerializeField]
		public GameObject entrenchedIndicator;
		[SerializeField]
		public GameObject evasionIndicator;
		[SerializeField]
		public UnitFloatingNumberIndicator damageIndicator;
		[SerializeField]
		public UnitFloatingNumberIndicator salvoIndicator;
		[SerializeField]
		public UnitTimerIndicatorView timerIndicator;

		/// <summary>
		/// Damage, salvo and timer indicators keep their scene state here.
		/// </summary>
		void Awake()
		{
			healthBar.gameObject.SetActive(true);
			attackPreviewIcons.gameObject.SetActive(true);
			pointsPreview.gameObject.SetActive(true);

			unitReadyIndicator.SetActive(false);
			entrenchedIndicator.SetActive(false);
			evasionIndicator.SetActive(false);
			
		}

		public void SetVisible(bool visible)
		{
			gameObject.SetActive(visible); // parent container
		}
	}
}
