/*
 * Passes two flag signals to the info bar view, logging the names of the set flags first. It also
 * checks the inventory for the leaderboard keycard once config is ready. Each handler builds a
 * name list by testing the four known flags in a fixed order, joins the names with commas and then
 * hands the full flags value to the view.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RalveZa
{
	public class InfoBarMediator : ListenerMediator
	{

		private static bool isInfoBarDisabledInFTUE = true;

		/// <summary>
		/// Keycard id looked up in the inventory when config becomes ready.
		/// </summary>
		private const string KEYCARD_LEADERBOARD_ENABLED = "leaderboards_enabled";

		[Inject]
		public InfoBarView view { get; set; }

		[Inject]
		public SetInfoBarVisibilitySignal setInfoBarVisibilitySignal { get; set; }

		[Inject]
		public SetInfoBarButtonEnabledStatesSignal setInfoBarButtonEnabledStatesSignal { get; set; }

		[Inject]
		public ToggleHomeTappiVisibilitySignal toggleHomeTappiVisibilitySignal { get; set; }

		[Inject]
		public IInventoryService inventoryService { get; set; }

		[Inject]
		public ILeaderboardService leaderboardService { get; set; }

		public InfoBarMediator ()
		{
		}

			
		/// <summary>
		/// The base registrations run first, then both flag signals are bound through the
		/// mediator's RegisterListener.
		/// </summary>
		protected override void RegisterListeners()
		{
			base.RegisterListeners();
			RegisterListener(setInfoBarVisibilitySignal, OnInfoBarVisibilityChanged);
			RegisterListener(setInfoBarButtonEnabledStatesSignal, OnInfoBarButtonEnabledStatesChanged);
		}

		/// <summary>
		/// The base handler runs before the keycard check, so any base setup is done by the time
		/// the view is updated.
		/// </summary>
		protected override void OnConfigReady()
		{
			base.OnConfigReady();
            
			// The leaderboard button stays shown unless the inventory lacks the leaderboard
			// keycard.
			if(!inventoryService.KeycardExists(KEYCARD_LEADERBOARD_ENABLED))
			{
				Logger.Warn("No leaderboard keycard, hiding button in navbar!");
				// This is called only when the keycard is missing; with the keycard present the
				// view is not touched here.
				view.UpdateLeaderboardButtonStatus(true);
			}
        }

		private void OnInfoBarVisibilityChanged (InfoBarVisibilityFlags flags)
		{
			// Names are added in declaration order of the tests, so ProfileInfo combined with
			// NavBar logs "ProfileInfo, NavBar" whatever order the caller combined them in.
			List<string> outputList = new List<string>();

			// Each flag is tested on its own so that combined values log every set part; zero logs
			// Nothing.
			if ((flags & InfoBarVisibilityFlags.ActionOrBack) == InfoBarVisibilityFlags.ActionOrBack)
				outputList.Add(InfoBarVisibilityFlags.ActionOrBack.ToString());
			if ((flags & InfoBarVisibilityFlags.ProfileInfo) == InfoBarVisibilityFlags.ProfileInfo)
				outputList.Add(InfoBarVisibilityFlags.ProfileInfo.ToString());
			if ((flags & InfoBarVisibilityFlags.NavBar) == InfoBarVisibilityFlags.NavBar)
				outputList.Add(InfoBarVisibilityFlags.NavBar.ToString());
			if ((flags & InfoBarVisibilityFlags.CurrencyInfo) == InfoBarVisibilityFlags.CurrencyInfo)
				outputList.Add(InfoBarVisibilityFlags.CurrencyInfo.ToString());

			if (outputList.Count == 0)
				outputList.Add("Nothing");

			// Flag names are logged at UI level before the view is updated.
			Logger.Log("InfoBarVisibilityChanged: " + string.Join(", ", outputList.ToArray()), GameLoggerLevel.UI);

			// The view gets the unmodified flags value; the name list only feeds the log line.
			view.UpdateVisibility(flags);
		}

		/// <summary>
		/// Logs and forwards button enabled states, like OnInfoBarVisibilityChanged; the four flags
		/// here are tested in the order action or back, profile, ranks, shop.
		/// </summary>
		private void OnInfoBarButtonEnabledStatesChanged (InfoBarButtonFlags flags)
		{
			List<string> outputList = new List<string>();

			// The same log pattern as the visibility flags, applied to button enabled states.
			if ((flags & InfoBarButtonFlags.ActionOrBackButton) == InfoBarButtonFlags.ActionOrBackButton)
				outputList.Add(InfoBarButtonFlags.ActionOrBackButton.ToString());
			if ((flags & InfoBarButtonFlags.ProfileButton) == InfoBarButtonFlags.ProfileButton)
				outputList.Add(InfoBarButtonFlags.ProfileButton.ToString());
			if ((flags & InfoBarButtonFlags.RanksButton) == InfoBarButtonFlags.RanksButton)
				outputList.Add(InfoBarButtonFlags.RanksButton.ToString());
			if ((flags & InfoBarButtonFlags.ShopButton) == InfoBarButtonFlags.ShopButton)
				outputList.Add(InfoBarButtonFlags.ShopButton.ToString());
			
			// A value of zero matches none of the tests and logs "Nothing".
			if (outputList.Count == 0)
				outputList.Add("Nothing");

			Logger.Log("InfoBarButtonEnabledStatesChanged: " + string.Join(", ", outputList.ToArray()), GameLoggerLevel.UI);

			view.UpdateButtonEnabledStates(flags);
		}
	}
}
