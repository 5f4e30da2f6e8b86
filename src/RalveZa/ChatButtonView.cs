/*
 * Holds the chat button's click source and sprite for ChatButtonMediator.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
	public class ChatButtonView : View
	{
		public InputDetectable ChatInputDetectable;
		public UISprite chatButtonSprite;
	}
}
