/*
 * Scene references for one invite notification style: accept and decline buttons, a title label
 * and a presentable panel.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class MatchInviteNotificationStyleView : View 
	{
		public BasicButtonView acceptButton;
		public BasicButtonView declineButton;
		public LocalizedLabel titleLabel;
		public BasePresentableView presentable;
	}
}
