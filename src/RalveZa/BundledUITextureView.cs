/*
 * Fills a UITexture with a texture from an injected library, keyed by bundleTextureID and routed
 * by sourceLibrary. In play mode, Start hides the texture and starts a coroutine. The coroutine
 * waits for injection to supply the library, then requests the texture. The callback assigns the
 * texture and fades alpha to 1 over 0.3 seconds. In edit mode, Start returns early, so nothing
 * loads.
 */
using strange.extensions.mediation.impl;
using System.Collections;
using UnityEngine;

namespace RalveZa
{
    [RequireComponent(typeof(UITexture))]
	[ExecuteInEditMode]
    public class BundledUITextureView : View
    {
        [Inject] public IBundledTexturesLibrary bundledTexturesLibrary { get; set; }

        public string bundleTextureID;
        public SourceLibrary sourceLibrary;

        public enum SourceLibrary
        {
            Generic,
            Unit,
            Maps
        };

        [SerializeField] private UITexture uiTexture;

        protected override void Awake()
        {
            base.Awake();

            this.uiTexture = this.GetComponent<UITexture>();
        }

        protected override void Start()
        {
            if (!Application.isPlaying)
			{
				return;
			}

            base.Start();

            uiTexture.alpha = 0f;
            StartCoroutine(BundleLibTexture());
        }

        private IEnumerator BundleLibTexture()
        {
            // Polls once per frame because the injected property may still be null when Start
            // runs.
            while (bundledTexturesLibrary == null)
            {
                yield return null;
            }

            switch (sourceLibrary)
            {
                case SourceLibrary.Generic:
                // Maps has no case of its own, so it falls to default like any unlisted value and
                // loads a generic texture.
                default:
                    bundledTexturesLibrary.LoadGenericTexture(this.bundleTextureID, OnTextureLoadedCallback);
                    break;

                case SourceLibrary.Unit:
                    bundledTexturesLibrary.LoadUnitTexture(this.bundleTextureID, OnTextureLoadedCallback);
                    break;
            }
        }

        private void OnTextureLoadedCallback(Texture2D tex)
        {
            uiTexture.mainTexture = tex;
            Go.addTween(new GoTween(uiTexture, 0.3f, new GoTweenConfig().floatProp("alpha", 1f)) { easeType = GoEaseType.CubicIn });
        }
    }
}
