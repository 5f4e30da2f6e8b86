/*
 * Holds the info bar's profile widgets and offers setters for the picture, level and cred labels,
 * remembering the last level it displayed.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	[RequireComponent(typeof(UIWidget))]
	public class InfoBarPlayerProfileView : View
	{
		public BasePresentableView presentableView;
		public BasicButtonView profileButton;
		public XPBarView xpBar;
		public UITexture profileTexture;
		public LocalizedLabel playerNameLabel;
		public LocalizedLabel playerLevelLabel;
		public LocalizedLabel credLabel;

		/// <summary>
		/// The value last passed to UpdateLevel; it stays zero until the first call.
		/// </summary>
		public long currentVisualLevel { get; private set; }

		public void UpdatePicture(Texture2D image)
		{
			profileTexture.mainTexture = image;
		}

		public void UpdateLevel(long newVisualLevel)
		{
			currentVisualLevel = newVisualLevel;

			playerLevelLabel.SetLabel(newVisualLevel.ToString());
		}

		public void UpdateCred(long newCred)
		{
			credLabel.SetLabel(newCred.ToString());
		}
	}
}
