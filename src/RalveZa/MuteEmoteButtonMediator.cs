
/*
 * Connects a mute-emote button to the emote service: after config loads it shows or hides the
 * button, and each click switches emotes on or off and sets the button's highlight to match.
 */
namespace RalveZa
{
	public class MuteEmoteButtonMediator : ListenerMediator
	{
		[Inject]
		public MuteEmoteButtonView view { get; set; }

		[Inject]
		public IEmoteService emoteService { get; set; }

		protected override void OnConfigReady()
		{
			base.OnConfigReady();

			// Hidden entirely when the game properties skip emotes.
			view.gameObject.SetActive(!GameProperties.skipEmotes);
		}

		protected override void RegisterListeners()
		{
			base.RegisterListeners();

			RegisterListener(view.inputDetectable.inputClickSignal, OnMuteEmoteButtonClicked);
		}

		/// <summary>
		/// Reads the current state from the service on every click instead of keeping a local flag,
		/// so the toggle follows changes made elsewhere.
		/// </summary>
		private void OnMuteEmoteButtonClicked(InputDetectable inputDetectable)
		{
			// Toggles the service; the highlight marks the muted state.
			if (emoteService.IsEmotesEnabled())
			{
				emoteService.DisableEmotes();
				view.basicButton.SetHighlightActive(true);
			}
			else
			{
				emoteService.EnableEmotes();
				view.basicButton.SetHighlightActive(false);
			}
		}
	}
}
