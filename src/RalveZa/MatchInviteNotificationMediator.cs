/*
 * Shows an accept/decline notification for either a matchmaker invite or a direct match invite,
 * and acts on the player's choice. Listeners go on every style's accept and decline buttons and on
 * the two show signals. An incoming invite is ignored while currentMatchService already holds a
 * match. A direct invite stores its MatchVO and a matchmaker notification stores its type. On
 * accept, a stored MatchVO is loaded as the current match; otherwise a quick match starts for the
 * stored type. Decline only contacts the match service for a direct invite.
 */
using UnityEngine;

namespace RalveZa
{
	public class MatchInviteNotificationMediator : ListenerMediator
	{
		[Inject] public MatchInviteNotificationView view { get; set; }
		[Inject] public ShowMatchmakerNotificationSignal showMatchmakerNotificationSignal { get; set; }
		[Inject] public ShowDirectInviteNotificationSignal showDirectInviteNotificationSignal { get; set; }
		[Inject] public LoadQuickMatchSignal loadQuickMatchSignal { get; set; }
		[Inject] public ICurrentMatchService currentMatchService { get; set; }
		[Inject] public IMatchService matchService { get; set; }

		/// <summary>
		/// A non-null value means a direct invite is pending. Accept and decline both reset it to
		/// null, and while it is set it takes priority over matchmakerType.
		/// </summary>
		private MatchVO matchVO;
		private string matchmakerType;

		/// <summary>
		/// A direct invite carries no title of its own, so this key is shown instead.
		/// </summary>
		private static string DEFAULT_NOTIFICATION_TITLE = "MATCHMAKER_NOTIFICATION";

		protected override void RegisterListeners()
		{
			base.RegisterListeners();

			// Each style's buttons are wired here, so whichever style PresentView later picks
			// already has working accept and decline listeners.
			foreach(MatchInviteNotificationStyleView style in view.notificationStyles)
			{
				RegisterListener<BasicButtonView>(style.acceptButton.onClickedSignal, OnAcceptClicked);
				RegisterListener<BasicButtonView>(style.declineButton.onClickedSignal, OnDeclineClicked);
			}
			RegisterListener<string, long>(showMatchmakerNotificationSignal, OnMatchmakerNotificationRecieved);
			RegisterListener<MatchVO>(showDirectInviteNotificationSignal, OnInviteNotificationRecieved);
		}

		private void OnMatchmakerNotificationRecieved(string matchmakerType, long style)
		{
			if (currentMatchService.currentMatch == null) //No point in showing an invite if we've already accepted one.
			{
				this.matchmakerType = matchmakerType;
				view.PresentView(matchmakerType, style);
			}
		}

		private void OnInviteNotificationRecieved(MatchVO vo)
		{
			if (currentMatchService.currentMatch == null)
			{
                matchVO = vo;
				view.PresentView(DEFAULT_NOTIFICATION_TITLE);
			}
		}

		private void OnAcceptClicked(BasicButtonView button)
		{
			view.HideView();
			if (matchVO == null)
			{
				// Only reached when no direct invite is stored. It uses the type from the latest
				// matchmaker notification.
				loadQuickMatchSignal.Dispatch(matchmakerType);
			}else{
				// An accepted direct invite is cleared, so a later matchmaker accept starts a quick match.
				currentMatchService.LoadCurrentMatch(matchVO);
				matchVO = null;
			}
		}

		private void OnDeclineClicked(BasicButtonView button)
		{
			view.HideView();
			if (matchVO != null)
			{
				// The success callback ignores the result; a failure is passed to Logger.Error.
				matchService.DeclineMatch(matchVO.match_id, (MatchVO matches) => { return; }, Logger.Error);
				matchVO = null;
			}
		}
	}
}
