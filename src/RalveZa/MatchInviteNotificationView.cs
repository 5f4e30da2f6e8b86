/*
 * Shows one of several notification styles at a time, tracked in currentStyle. Presenting first
 * hides the previous style without animation, then sets the title, enables both buttons and
 * animates the chosen style in.
 */
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
	public class MatchInviteNotificationView : View
	{
		public List<MatchInviteNotificationStyleView> notificationStyles;
		public MatchInviteNotificationStyleView currentStyle;

		/// <summary>
		/// Buttons are disabled before the hide animation, so the player cannot click again while
		/// the panel leaves.
		/// </summary>
		public void HideView(bool animated = true)
		{
			if (currentStyle != null)
			{
				currentStyle.acceptButton.SetButtonEnabled(false);
				currentStyle.declineButton.SetButtonEnabled(false);
				currentStyle.presentable.HideView(animated);
			}
		}

		public void PresentView(string notificationTitle, long styleId = -1)
		{
			HideView(false);
			// A styleId of -1 (the default) selects index 0. Any other value is used directly as a
			// list index, so it must be below notificationStyles.Count.
			int styleIdValue = (int)((styleId == -1) ? 0 : styleId);
			currentStyle = notificationStyles[styleIdValue];

			currentStyle.titleLabel.SetLabel(notificationTitle);
			currentStyle.presentable.gameObject.SetActive(true);
			currentStyle.acceptButton.SetButtonEnabled(true);
			currentStyle.declineButton.SetButtonEnabled(true);
			currentStyle.presentable.PresentView();
		}
	}
}
