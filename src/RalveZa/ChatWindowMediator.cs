/*
 * Runs the emote chat window and the two speech bubbles. A toggle either closes the window or, if
 * the spam check allows it, rebuilds one bubble per emote from IEmoteService and opens it. Picking
 * a bubble sends that emote id, records the time, closes the window and shows the emote in the
 * player's bubble. Opponent emotes arrive as ids and appear in the other bubble. Each shown emote
 * hides its bubble after its popup_duration seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
	public class ChatWindowMediator : ListenerMediator 
	{
		[Inject]
		public ChatWindowView view { get; set; }

		[Inject]
		public ShowChatWindowSignal showChatWindowSignal { get; set; }

		[Inject]
		public HideChatWindowSignal hideChatWindowSignal { get; set; }

		[Inject]
		public ShowOpponentChatSignal showOpponentChatSignal { get; set; }

		[Inject]
		public SetChatButtonState setChatButtonState { get; set; }

		[Inject]
		public IEmoteService emoteService { get; set; }

		private float currentMessageDuration;
		/// <summary>
		/// Holds at most the three latest send times, oldest at the head; AddMessageTime drops the
		/// head before adding a fourth.
		/// </summary>
		private Queue<float> msgTimes = new Queue<float>(3);

		protected override void RegisterListeners() 
		{
			base.RegisterListeners();
			RegisterListener(showChatWindowSignal, OnToggleChatWindow);
			RegisterListener(hideChatWindowSignal, OnHideChatWindow);
			RegisterListener<string>(showOpponentChatSignal, OnShowOpponentChat);

			RegisterListener<InputDetectable>(view.p1Bubble.inputDetectable.inputClickSignal, OnDismissChat);
			RegisterListener<InputDetectable>(view.p2Bubble.inputDetectable.inputClickSignal, OnDismissChat);

			RegisterListener<InputDetectable>(view.dismissInputDetectable.inputClickSignal, OnDismissBubbles);
		}

		protected override void OnConfigReady()
		{
			base.OnConfigReady();
			view.gameObject.SetActive(!GameProperties.skipEmotes);
		}

		private void AddMessageTime(float time)
		{
			if(msgTimes.Count == 3)
			{
				msgTimes.Dequeue();
			}
			msgTimes.Enqueue(time);
		}

		/// <summary>
		/// Blocks while any stored send is newer than the last shown emote's popup duration allows,
		/// and also while three sends are stored and the oldest is inside
		/// messageSpam3MessageLimitTime. Example: duration 3 s, sends at 10, 14 and 20. At time 22,
		/// 20 &gt; 19 blocks. At 24 no send is above 21, but with the 15 s limit 10 &gt; 9 still
		/// blocks, until time 25.
		/// </summary>
		private bool CanMessageBeSent()
		{
			float currentTime = Time.time;

			foreach (float i in msgTimes)
			{
				if(i > (currentTime - currentMessageDuration))
				{
					return false;
				}
			}
			if(msgTimes.Count == 3 && msgTimes.Peek() > currentTime - view.messageSpam3MessageLimitTime)
			{
				return false;
			}

			return true;
		}

		private void OnToggleChatWindow()
		{
			if(view.container.activeInHierarchy)
			{
				view.container.SetActive(false);
			}
			else
			{
				// Only opening is throttled; closing always goes through.
				if(!CanMessageBeSent())
				{
					ShowBlockedIndicator();
					return;
				}

				InitBubbles();
				view.container.SetActive(true);
			}
		}

		private void ShowBlockedIndicator()
		{
			StartCoroutine(ShowBlockedIndicatorCoroutine());
		}

		IEnumerator ShowBlockedIndicatorCoroutine()
		{
			if(view.blockedIndicator == null)
			{
				yield break;
			}

			view.blockedIndicator.SetActive(true);
			yield return new WaitForSeconds(0.5f);
			view.blockedIndicator.SetActive(false);
		}

		public void InitBubbles()
		{
			// Old bubbles are destroyed first so repeated opens don't stack copies, and the grid
			// is then flagged to lay them out again.
			GameObjectUtil.DestroyAllChildren(view.bubbleGrid.transform);
			var emotes = emoteService.GetEmotes();
			foreach(EmoteComponentVO emote in emotes) 
			{
				var bubble = NGUITools.AddChild(view.bubbleGrid.gameObject, view.chatbubblePrefab);
				ChatBubbleView bubbleView = bubble.GetComponent<ChatBubbleView>();
				bubbleView.SetMessage(emote);
				// Each bubble's click goes to OnBubbleSelected, which reads the emote id back from
				// that same bubble.
				bubbleView.inputDetectable.inputClickSignal.AddListener(OnBubbleSelected);
			}
			view.bubbleGrid.repositionNow = true;
		}

		private void OnBubbleSelected(InputDetectable input)
		{
			ChatBubbleView chatBubble = input.gameObject.GetComponent<ChatBubbleView>();
			emoteService.SendEmoteId(chatBubble.GetEmoteId());
			AddMessageTime(Time.time);
			OnHideChatWindow();
			ShowPlayerChat(chatBubble.GetEmoteId());
			setChatButtonState.Dispatch(true);
		}

		private void OnDismissBubbles(InputDetectable input)
		{
			OnHideChatWindow();
		}

		private void OnHideChatWindow()
		{
			view.container.SetActive(false);
		}

		private EmoteComponentVO GetEmoteById(string id)
		{
			var emotes = emoteService.GetEmotes();
			foreach(EmoteComponentVO emote in emotes) 
			{
				if(emote.id == id)
				{
					return emote;
				}
			}
			return null;
		}

		private void ShowPlayerChat(string emoteId)
		{
			var viewToUse = view.p1Bubble;
			ShowChat(viewToUse, GetEmoteById(emoteId));
		}

		private void OnShowOpponentChat(string emoteId)
		{
			var viewToUse = view.p2Bubble;
			ShowChat(viewToUse, GetEmoteById(emoteId));
		}

		private void ShowChat(ChatBubbleView viewToUse, EmoteComponentVO emote)
		{
			viewToUse.gameObject.SetActive(true);
			viewToUse.SetMessage(emote);
			viewToUse.SetSelected(true);
			// This also sets the window the spam check uses, so an opponent emote holds back the
			// player's next send as well.
			currentMessageDuration = emote.popup_duration;
			StartCoroutine(DismissBubblesAfterSomeTime(currentMessageDuration, viewToUse.gameObject));
		}

		private IEnumerator DismissBubblesAfterSomeTime(float duration, GameObject bubble)
		{
			yield return new WaitForSeconds(duration);
			bubble.SetActive(false);
		}

		private void OnDismissChat(InputDetectable input)
		{
			// A click on either bubble hides both of them.
			view.p1Bubble.gameObject.SetActive(false);
			view.p2Bubble.gameObject.SetActive(false);
		}
	}
}
