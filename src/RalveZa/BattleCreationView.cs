/*
 * Holds the custom-battle screen's friend list, map list and create button. It forwards back
 * presses through an injected signal and sets the start button's enabled and highlight state
 * together from one flag.
 */
using UnityEngine;
using System.Runtime;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class BattleCreationView : View, IBackButtonEnabledView
	{
		public FriendsListView friendsListView;
		public MapListView mapsListView;
		public CreateBattleButtonView createBattleButtonView;

		[Inject]
		public ViewBackButtonActivationSignal viewBackButtonActivationSignal
		{
			get;
			set;
		}

		public void DispatchBackButtonSignal()
		{
			viewBackButtonActivationSignal.Dispatch();
		}

		public void SetStartActive(bool active)
		{
			createBattleButtonView.buttonView.SetButtonEnabled(active);
			createBattleButtonView.buttonView.SetHighlightActive(active);
		}
	}
}
