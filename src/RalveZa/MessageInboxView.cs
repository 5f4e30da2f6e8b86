using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class MessageInboxView : View
	{
		/// <summary>
		/// Children are reused and hidden rather than destroyed when the message count shrinks.
		/// </summary>
		public UIGrid inboxItemGrid;

		//A prefab of how an inbox entry should be formatted.
		public GameObject inboxEntryPrefab;

		//In case we wanna show this popup when specific messages are collected.
		public GameObject loadingIndicator;

		/// <summary>
		/// A single shared entry that shows whichever message was opened.
		/// </summary>
		public MessageInboxEntryView inboxOpenedEntry;

		public MessageInboxView() { }
	}
}
