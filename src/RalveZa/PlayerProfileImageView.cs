/*
 * Shows a player's profile picture and level. A URL passed to SetImageUrl is loaded through the
 * injected service, or, if it was stored before injection finished, it is loaded when
 * PostConstruct runs. When the texture arrives, the picture is swapped by hiding the image view
 * and presenting it again after the hide ends. Start puts in the default image when there is none,
 * and disabling clears the texture and hides the image.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.promise.impl;

namespace RalveZa
{
    [RequireComponent(typeof(UIWidget))]
    [RequireComponent(typeof(AnimatedPresentableView))]
    public class PlayerProfileImageView : View
    {
        #region Profile Image
        [Header("Image")]
        public Texture2D defaultImage;
        public UITexture uiTexture;
        public BasePresentableView uiTexturePresentable;
        public InputDetectable inputDetectable;

        #endregion
        #region Level
        [Header("Level")]
        public UIWidget levelContainer;
        public LocalizedLabel levelLabel;
        #endregion

        [Inject]
        public IResourceLoadingService<Texture> resourceLoadingService { get; set; }

        AnimatedPresentableView _presentableView;
        UIWidget _widget;

        string url;
        Promise<Texture> loadTexturePromise;

        public AnimatedPresentableView presentableView
        {
            get
            {
                if (_presentableView == null)
                {
                    _presentableView = GetComponent<AnimatedPresentableView>();
                }

                return _presentableView;
            }
        }
        
        public UIWidget widget
        {
            get
            {
                if (_widget == null)
                {
                    _widget = GetComponent<UIWidget>();
                }

                return _widget;
            }
        }

        [PostConstruct]
        public void PostConstruct()
        {
            if (url != null && resourceLoadingService != null)
            {
                loadTexturePromise = resourceLoadingService.Load(url);
                loadTexturePromise.Then(UpdateTexture);
            }
        }

        protected override void Awake()
        {
            base.Awake();

            uiTexturePresentable.autoPresent = true;
        }

        protected override void Start()
        {
            base.Start();
            if (uiTexture.mainTexture == null)
            {
                uiTexture.mainTexture = defaultImage;
            }
        }

        public void SetImageUrl(string url)
        {
            // Empty URLs, and calls made while the component is disabled, are dropped without
            // storing the URL.
            if (string.IsNullOrEmpty(url) || !enabled)
            {
                return;
            }

            this.url = url;

            // If the service is not there yet, the stored URL is loaded later in PostConstruct.
            if (resourceLoadingService != null)
            {
                loadTexturePromise = resourceLoadingService.Load(url);
                loadTexturePromise.Then(UpdateTexture);
            }
        }

        void UpdateTexture(Texture t)
        {
            UpdateTexture(t, true);
        }

        void UpdateTexture(Texture t, bool animated)
        {
            if (!enabled)
            {
                return;
            }

            // Only textures taller than 8 pixels replace the current picture; a null or smaller
            // texture is ignored.
            if (t != null && t.height > 8)
            {
                if (!enabled)
                {
                    return;
                }
                SetProfileImage(t as Texture2D, animated);
                t = null;
            }
        }

        public void SetProfileImage(Texture2D image, bool animated = true)
        {
            // The texture is swapped inside the hide callback, so the change happens while the
            // image is hidden, and the image is then presented again.
            this.uiTexturePresentable.HideView(animated, (bool animWasCompleted) =>
            {
                uiTexture.mainTexture = image;
                this.uiTexturePresentable.PresentView(animated);
            });
        }

        public void SetProfileLevel(long level)
        {
            levelContainer.gameObject.SetActive(true);
            levelLabel.localizedText = level.ToString();
        }

        protected virtual void OnDisable()
        {
            // After the view is enabled again, the image stays empty until a new texture is set,
            // because Start and its default image run only once.
            uiTexture.mainTexture = null;
            this.uiTexturePresentable.HideView(true);
        }
    }
}
