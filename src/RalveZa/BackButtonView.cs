/*
 * Drives how the back button looks: which parent transform it sits under, which of four icon
 * sprites is shown for a given button function, and whether its presentable wrapper is visible.
 * Mediators call these setters, and the view keeps no state beyond its wired references.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
	public class BackButtonView : View
	{
		private enum IconID
		{
			None,
			Back,
			Settings,
			Surrender,
			Pause

		}

		public BasePresentableView presentableView;
		public BasicButtonView button;
		public UISprite backIcon;
		public UISprite settingsIcon;
		public UISprite pauseIcon;
		public UISprite surrenderIcon;
		public Transform uiModeParent;
		public Transform matchModeParent;

		public void SetButtonVisible(bool visible)
		{
			// When the object is inactive in the hierarchy, the visibility change is skipped and
			// the hidden button is left as it is.
			if (!gameObject.activeInHierarchy)
				return;

			presentableView.SetVisible(visible, true, null);
		}

		public void SetButtonMatchPosition(bool matchPositionEnabled)
		{
			if (matchPositionEnabled)
			{
				transform.parent = matchModeParent;
			}
			else
			{
				transform.parent = uiModeParent;
			}

			// Reparenting keeps the old world position, so the local position is zeroed to snap
			// the button onto the new parent's origin.
			transform.localPosition = Vector3.zero;
		}

		public void SetButtonFunction(EBackButtonFunc func)
		{
			switch(func)
			{
				case EBackButtonFunc.CodeHQ:
				case EBackButtonFunc.Back:
				case EBackButtonFunc.HQ:
				case EBackButtonFunc.Quit:
				{
					SetCurrentButtonIcon(IconID.Back);
				}
				break;

				case EBackButtonFunc.Settings:
				{
					SetCurrentButtonIcon(IconID.Settings);
				}
				break;

				case EBackButtonFunc.TogglePauseMenu:
				{
					SetCurrentButtonIcon(IconID.Pause);
				}
				break;

				case EBackButtonFunc.Surrender:
				{
					SetCurrentButtonIcon(IconID.Surrender);
				}
				break;

				// Any function not listed above hides all four icons.
				default:
				{
					SetCurrentButtonIcon(IconID.None);
				}
				break;
			}
		}

		private void SetCurrentButtonIcon(IconID icon)
		{
			// Each sprite is active only for its own icon, so IconID.None turns all four off.
			backIcon.gameObject.SetActive(icon == IconID.Back);
			settingsIcon.gameObject.SetActive(icon == IconID.Settings);
			pauseIcon.gameObject.SetActive(icon == IconID.Pause);
			surrenderIcon.gameObject.SetActive(icon == IconID.Surrender);
		}
	}
}
