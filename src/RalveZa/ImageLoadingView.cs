/*
 * Shows a remote image in a UI texture. Setting a URL turns on the spinner and requests the
 * texture through the injected loading service; a usable result is swapped in and faded with the
 * alpha tween. Empty URLs, failed loads and tiny textures fall back to a default icon loaded from
 * Resources. OnEnable reloads the stored URL, and OnDisable drops the pending callback and clears
 * the textures.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
	public class ImageLoadingView : View
	{
		public UITexture image;
		public Transform spinner;
		public string imageUrl;
		public TweenAlpha tween;
		public Texture2D defaultLoadingTexture;

		private strange.extensions.promise.impl.Promise<Texture> loadTexture;

		[Inject]
		public IResourceLoadingService<Texture> imageLoading { get; set; }

		public void OnEnable()
		{
			SetImageUrl(imageUrl);
		}

		public void SetImageUrl(string url)
		{
			if (string.IsNullOrEmpty(url))
			{
				// View is recycled, handle null urls
				spinner.gameObject.SetActive(false);

				// Force fade out tween so we dont see the spin
				tween.enabled = true;

				if (defaultLoadingTexture == null)
				{
					defaultLoadingTexture = Resources.Load<Texture2D>("UI/icon_cpu");
				}
				image.mainTexture = defaultLoadingTexture;
				return;
			}

			imageUrl = url;

			spinner.gameObject.SetActive(true);

			// While the component is disabled, only the URL and the spinner are updated; OnEnable
			// starts the load later from the stored URL.
			if (!enabled)
				return;

			tween.ResetToBeginning();
			tween.enabled = false;

			if (imageLoading != null)
			{
				loadTexture = imageLoading.Load(url);
				// The promise is kept so OnDisable can remove this callback if the view goes away
				// before the load finishes.
				loadTexture.Then(UpdateTexture);
			}
		}

		private void UpdateTexture(Texture t)
		{
			if (!enabled)
				return;

			// Ensure the image is not 'small', which means the download didnt work
			if (t != null && t.height > 8)
			{
				// Only textures taller than 8 pixels get here; for example, an 8-pixel result
				// falls back to the default icon and a 9-pixel one is shown.
				spinner.gameObject.SetActive(false);
				if (!enabled)
					return;

				image.mainTexture = t;
                t = null;
				// The texture is named after the URL it was loaded from.
				image.mainTexture.name = imageUrl;

				tween.enabled = true;
			}
			else
			{
				// Passing null reuses the empty-URL branch, which hides the spinner and shows the
				// default icon.
				SetImageUrl(null);
			}
		}

		private void OnDisable()
		{
			if (loadTexture != null)
				loadTexture.RemoveListener(UpdateTexture);
			image.mainTexture = null;
			defaultLoadingTexture = null;
		}
	}
}
