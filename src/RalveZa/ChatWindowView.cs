/*
 * Holds the chat window's scene references for ChatWindowMediator; messageSpam3MessageLimitTime is
 * how many seconds three sends block another, 15 by default.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
	public class ChatWindowView : View 
	{
		public GameObject container;
		public GameObject chatbubblePrefab;
		public UIGrid bubbleGrid;
		public ChatBubbleView p1Bubble;
		public ChatBubbleView p2Bubble;
		public string currentMessage;
		public InputDetectable dismissInputDetectable;

		public GameObject blockedIndicator;

		public float messageSpam3MessageLimitTime = 15f;

		public string GetMessage() 
		{
			return currentMessage;
		}

		public void SetMessage(string message) 
		{
		}
	}
}
