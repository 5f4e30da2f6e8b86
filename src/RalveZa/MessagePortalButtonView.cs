/*
 * Hides the message portal button when GameProperties.skipNews is set. Otherwise, each enable
 * starts a coroutine that waits each frame until messagePortalService has been injected.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using System.Collections;

namespace RalveZa
{
	public class MessagePortalButtonView : View
	{
		public AttentionStateHelper inboxAlert;

		[Inject]
		public IMessagePortalService messagePortalService {get;set;}

		private void OnEnable()
		{
			gameObject.SetActive (!GameProperties.skipNews);
			if(!GameProperties.skipNews)
			{
				StartCoroutine(ShowNewsAttentionState());
			}      
		}

		private IEnumerator ShowNewsAttentionState()
		{  
			while (messagePortalService == null)
			{
				yield return null;
			}
		}
	}
}
