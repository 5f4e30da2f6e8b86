/*
 * Holds the battles menu's scene references: three battle lists, the active and completed sections
 * that BattlesMenuMediator shows one at a time, the custom and quick-match buttons, and the tab
 * radio buttons.
 */
using UnityEngine;
using strange.extensions.mediation.impl;


namespace RalveZa
{
	[RequireComponent(typeof(UIWidget))]
	public class BattlesMenuView : View
	{
		public BattleListView myTurnBattleListView;
		public BattleListView theirTurnBattleListView;
		public BattleListView completedBattleListView;

		public GameObject activeBattlesSection;
		public GameObject completedBattlesSection;

		public InputDetectable customButtonInput;
		public QuickMatchButtonView quickMatchButtonView;
		
		public RadioButtonContainerView tabButtonContainerView;
		public RadioButtonView activeBattlesTabButton;
		public RadioButtonView completedBattlesTabButton;
	}
}
