/*
 * Shows a remote image in a UITexture, with an optional indicator while it loads. The url field is
 * a localization key, and its localized text is what gets loaded. Each enable starts a coroutine
 * that waits a frame at a time until the loading service has been injected, then starts the load.
 * The promise callback sets the texture and hides the indicator.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.mediation.impl;
using strange.extensions.promise.impl;

namespace RalveZa
{
    public class ImageUrlView : View
    {
        [Inject]
        public IResourceLoadingService<Texture> imageLoading{get;set;}

        public UITexture image;
        public string url;
        public GameObject loadingIndicator;
        
        Promise<Texture> loadTexture;
        
        void OnEnable()
        {
            StartCoroutine(ShowImage());
        }

        IEnumerator ShowImage()
        {
            while (imageLoading == null)
            {
                yield return null;
            }

            if (loadingIndicator != null)
            {
                loadingIndicator.SetActive(true);
            }

            SetImageURL(Localization.Get(url));
        }

        void SetImageURL(string url)
        {
            loadTexture = imageLoading.Load(url);
            loadTexture.Then(UpdateTexture);
        }

        void UpdateTexture(Texture t)
        {
            image.mainTexture = t;
            if (loadingIndicator != null)
            {
                loadingIndicator.SetActive(false);
            }
        }
    }
}
