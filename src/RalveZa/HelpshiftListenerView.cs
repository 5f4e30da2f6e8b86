/*
 * Turns Helpshift unread-message reports into two badge updates, and refreshes all known badges on
 * notifications and at session end.
 */
using strange.extensions.mediation.impl;

namespace RalveZa {
	public class HelpshiftListenerView : View {

		[Inject] public IBadgesService badgesService { get; set; }

		public void didReceiveUnreadMessagesCount(string count) {
			Logger.Log("Helpshift Unread message count : " + count, GameLoggerLevel.UI);

			int intCount = 0;

			// A count that fails to parse leaves intCount at 0, which clears both badges.
			int.TryParse(count, out intCount);

			badgesService.UpdateBadge(BadgeConstants.BADGE_HELPSHIFT, intCount);
			badgesService.UpdateBadge(BadgeConstants.BADGE_HELPSHIFT_SETTINGS, intCount);
		}

		public void didReceiveNotification(string newMessagesCount) {
			RefreshBadges();
		}

		public void helpshiftSessionEnded(string message) {
			RefreshBadges();
		}

		private void RefreshBadges() {
			if (badgesService == null) {
				return;
			}

			badgesService.UpdateKnownBadges();
		}
	}
}
