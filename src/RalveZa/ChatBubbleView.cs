/*
 * A single chat bubble that shows an emote either as an image or as text, can pulse through its
 * TweenScale, and keeps the emote so its id can be read back.
 */
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class ChatBubbleView : View 
	{
		public LocalizedLabel messageLabel;
        public BundledImageView emoticon;
		public InputDetectable inputDetectable;
		private EmoteComponentVO currentMessage;

		public void SetMessage(EmoteComponentVO emote) 
		{
			this.currentMessage = emote;
			// A non-empty visual_id takes priority, so the image shows and the label hides;
			// otherwise the text shows.
			if(!string.IsNullOrEmpty(emote.visual_id)) {
				messageLabel.gameObject.SetActive(false);
				emoticon.gameObject.SetActive(true);
				emoticon.SetImage(emote.visual_id);
			} else {
				messageLabel.gameObject.SetActive(true);
				messageLabel.SetLabel(emote.text);
				emoticon.gameObject.SetActive(false);
			}
		}

		public void SetSelected(bool selected) 
		{
			TweenScale tween = gameObject.GetComponent<TweenScale>();
			if(tween != null) {
				tween.enabled = selected;
			}
		}

		public string GetEmoteId()
		{
			// Null until SetMessage has been called.
			if(currentMessage != null)
			{
				return currentMessage.id;
			}
			return null;
		}
	}
}
