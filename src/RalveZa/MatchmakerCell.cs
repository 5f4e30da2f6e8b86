/*
 * Fills one matchmaker entry from its data, loads the entry image from a URL in the background,
 * and sets up its quick-match button.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa {
	public class MatchmakerCell : View {
		public LocalizedLabel nameLabel;
		public LocalizedLabel descriptionLabel;
		public BasePresentableView presentable;
		public AnimatedPresentableView contentPresentable;
		public UITexture texture;
		public QuickMatchButtonView quickMatchButtonView;

		public void Init(MatchmakerVO vo, IResourceLoadingService<Texture> imageLoading) {
			nameLabel.SetLabel(vo.name);
			descriptionLabel.SetLabel(vo.description);

			// The texture is assigned only when the load promise resolves.
			imageLoading.LoadFromURL(vo.asset_url).Then(text => {
				texture.mainTexture = text;
			});

			quickMatchButtonView.Init(vo.match_queue);

			presentable.PresentView(instant: true);
			contentPresentable.PresentView(instant: true);

			// Any "locked" key disables the button, whatever its value.
			if(vo.metaData != null && vo.metaData.ContainsKey("locked"))
			{
				quickMatchButtonView.button.SetButtonEnabled(false);
			}
		}
	}
}
