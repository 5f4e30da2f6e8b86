/*
 * Connects the chat button view to the chat signals: a click on the button's InputDetectable
 * dispatches ShowChatWindowSignal, and ChatWindowMediator treats that signal as an open or close
 * toggle.
 */
using UnityEngine;

namespace RalveZa 
{
	public class ChatButtonMediator : ListenerMediator 
	{
		[Inject]
		public ChatButtonView view { get; set; }

		[Inject]
		public ShowChatWindowSignal showChatWindowSignal { get; set; }
		
		[Inject]
		public SetChatButtonState setChatButtonState { get; set; }

        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }

		protected override void RegisterListeners() 
		{
			// The button's own click signal is used, so every click is forwarded with no state
			// check here.
			RegisterListener<InputDetectable>(view.ChatInputDetectable.inputClickSignal, OnChatButtonClicked);
			RegisterListener<bool>(setChatButtonState, OnChatButtonStateSet);
		}

		protected void OnEnabled()
		{
			view.chatButtonSprite.color = Color.white;
		}

		private void OnChatButtonClicked(InputDetectable button)
		{
			showChatWindowSignal.Dispatch();
		}

		private void OnChatButtonStateSet(bool isEdit)
		{
		}

		public override void OnRegister() 
		{
			base.OnRegister();
		}
	}
}
