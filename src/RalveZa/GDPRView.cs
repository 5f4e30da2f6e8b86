/*
 * Scene references for the consent screen's five buttons and three page objects, which
 * GDPRMediator listens to, shows and hides.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class GDPRView : View
	{
		public BasicButtonView confirmButton;
		public BasicButtonView declineButton;
		public BasicButtonView tosButton;
		public BasicButtonView privacyButton;
		public BasicButtonView returnButton;
		public GameObject contents;
		public GameObject disclaimerPage;
		public GameObject declinePage;
	}
}
