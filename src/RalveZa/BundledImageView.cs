/*
 * Shows a texture loaded asynchronously from a bundled texture library, with a loading indicator
 * and an optional shader swap. SetImage and SetImageToGreyScale only record currentBundleId or
 * currentShaderId and set isDirty; Update then starts the load and applies the shader. The load
 * callback applies the texture only if the requested id is still current and the view is still
 * loading and active, unless loadIfInactive is set. While isLoading stays true, Update retries
 * after each timeout. OnDisable clears the texture, so re-enabling the view reloads it.
 */
namespace RalveZa
{
	using UnityEngine;
	using strange.extensions.mediation.impl;

    public class BundledImageView : View
    {
        [Inject]
        public IShaderLibraryService shaderLibraryService { get; set; }

        [Inject]
        public IBundledTexturesLibrary bundledTexturesLibrary { get; set; }

        public UITexture image;
        public UISprite spriteFallback;
        public BasePresentableView imagePresentable;
        public LoadingIndicatorView loadingIndicator;
        public bool loadIfInactive = false;
        
        public bool isDirty = false;
        
        public BundledTextureLibraryType libraryType = BundledTextureLibraryType.Unit;
        
        public string currentBundleId;
        public string currentShaderId;
        
        private bool isLoading;
        private float startLoadingTime;
        private const float TEXTURE_LOAD_TIMEOUT = 2.0f;
        
        private int retryCount;
        private const int TEXTURE_LOAD_RETRY_MAX = 3;
        
        void OnEnable()
        {
            // When no load is running, the indicator is hidden and the image is shown only if it
            // already has a texture.
            if(!isLoading)
            {
                loadingIndicator.presentableView.HideView(false);
                imagePresentable.SetVisible(image.mainTexture != null, false);
            }
                
            // Either id being set forces a refresh, which is needed because OnDisable cleared the
            // texture.
            if(!string.IsNullOrEmpty(currentBundleId) || !string.IsNullOrEmpty(currentShaderId))
                isDirty = true;
        }

        void OnDisable()
        {
            // Clearing isLoading makes a callback that arrives while the view is disabled return
            // early, unless loadIfInactive is set.
            if(isLoading)
            {
                isLoading = false;
                loadingIndicator.gameObject.SetActive(false);
            }
            
            ClearImage();
        }

        public void SetImage(string bundleId, IBundledTexturesLibrary bundledTexturesLibrary = null)
        {
            // A request for the same id is ignored unless the texture was cleared. A new request
            // resets the retry budget.
            if(currentBundleId != bundleId || image.mainTexture == null)
            {
                currentBundleId = bundleId;
                retryCount = 0;
                isDirty = true;
            }
        }

        public void SetImage(EntityUpgrade entity)
        {
            if(entity.type == EntityUpgradeType.SuperPower)
			{
                libraryType = BundledTextureLibraryType.Generic;
			}
			else
			{
                libraryType = BundledTextureLibraryType.Unit;
			}
            
            SetImage(entity.iconId);
        }

        public void SetImageToGreyScale(bool greyscale)
        {
            string shaderId = greyscale ? "Unlit/Transparent Greyscale" : "Unlit/Transparent Colored";
            if (currentShaderId != shaderId)
            {
                currentShaderId = shaderId;
                isDirty = true;
            }
        }

        public bool IsLoading()
        {
            return isLoading;
        }

        public void Update()
        {
            if (isDirty)
            {
                // A texture whose name already equals currentBundleId is kept, so only a missing
                // or different texture starts a load.
                if(bundledTexturesLibrary != null && !string.IsNullOrEmpty(currentBundleId) && (image.mainTexture == null || image.mainTexture.name != currentBundleId))
                {
                    isLoading = true;
                    startLoadingTime = Time.time;
                    loadingIndicator.presentableView.PresentView(false);
                    // Captured so the callback can tell whether currentBundleId changed while the
                    // load was pending.
                    string requestedBundleId = currentBundleId;
                    bundledTexturesLibrary.LoadTexture(currentBundleId, libraryType,
                        texture =>
                    {
                        // Results for a bundle id that is no longer current are always dropped.
                        if (requestedBundleId != currentBundleId)
                            return;
                        retryCount = 0;
                        if ((!isLoading || !gameObject.activeInHierarchy) && !loadIfInactive)
                        {
                            Logger.Warn("Bundled image stopped after load for: " + currentBundleId + "! Object active: " +
                                        gameObject.activeInHierarchy);
                            return;
                        }
    
                        isLoading = false;
   
                        image.mainTexture = texture;

                        imagePresentable.PresentView(true);                        
                        loadingIndicator.gameObject.SetActive(false);
                    });
                }
                else
                {                
                    loadingIndicator.gameObject.SetActive(false);
                    imagePresentable.PresentView(false);                    
                    image.alpha = 1.0f;
                }
                
                if(shaderLibraryService != null && !string.IsNullOrEmpty(currentShaderId) && image.shader.name != currentShaderId)
                {
                    image.shader = shaderLibraryService.GetShader(currentShaderId);
                }

                isDirty = false;
            }
            else if (isLoading)
            {
                // Each timeout sets isDirty, which restarts the load and its timer. Example: for a
                // load started at t=10, retries start just after 12, 14 and 16. After that,
                // retryCount equals TEXTURE_LOAD_RETRY_MAX and no further request is made, while
                // isLoading stays true.
                if (Time.time > startLoadingTime + TEXTURE_LOAD_TIMEOUT)
                {
                    if (retryCount < TEXTURE_LOAD_RETRY_MAX)
                    {
                        isDirty = true;
                        retryCount++;
                    }
                }
            }
        }
        
        /// <summary>
        /// Skips the library and the retry logic and shows the given texture at once.
        /// </summary>
        public void SetImageTexture(Texture2D texture){
            image.mainTexture = texture;
            imagePresentable.PresentView(true);
            loadingIndicator.gameObject.SetActive(false);
        }

        public void ClearImage()
        {
            image.mainTexture = null;
        }
    }
}
