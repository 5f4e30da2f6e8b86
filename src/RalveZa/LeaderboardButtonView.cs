/*
 * Thin view over one button. Its highlight follows the pushable state that the mediator sets when
 * a leaderboard prize is ready to claim.
 */
namespace RalveZa
{
	public class LeaderboardButtonView : strange.extensions.mediation.impl.View
	{
		public BasicButtonView button;

        public void SetPushableState(bool pushable)
        {
            if (pushable)
            {
                button.SetHighlightActive(true);
            }
            else
            {
                button.SetHighlightActive(false);
            }
        }
	}
}
