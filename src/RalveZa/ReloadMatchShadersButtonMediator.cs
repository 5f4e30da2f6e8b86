/*
 * Clicking the view's input dispatches a manifest reload request. When the bundle manifest
 * reloaded signal arrives, a coroutine goes through every renderer under the MatchSceneView,
 * inactive ones included, and gives each material the library shader with the same name. A
 * material whose name lookup returns null keeps its current shader.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
    public class ReloadMatchShadersButtonMediator : ListenerMediator
    {
        [Inject]
        public ReloadMatchShadersButtonView view{get;set;}

        [Inject]
        public BundleManifestReloadedSignal bundleManifestReloadedSignal{get;set;}

        [Inject]
        public ReloadManifestsSignal reloadManifestsSignal {get;set;}

        [Inject]
        public IShaderLibraryService shaderLibrary {get;set;}

        public GenericConfirmationDialogView spawnedDialog;

        protected override void RegisterListeners()
        {
            base.RegisterListeners();
 
            RegisterListener<InputDetectable>(view.inputDetectable.inputClickSignal, OnClicked);
            RegisterListener(bundleManifestReloadedSignal, OnBundleManifestReloaded);
        }

        void OnClicked( InputDetectable inputDetectable )
        {
            Debug.Log("BUNDLE MANIFEST RELOAD REQUEST");
            reloadManifestsSignal.Dispatch();
        }

        void OnBundleManifestReloaded()
        {
            Debug.Log("BUNDLE MANIFEST RELOADED");
            StartCoroutine( UpdateAllEnvironmentShadersCoroutine() );
        }

        IEnumerator UpdateAllEnvironmentShadersCoroutine()
        {
            yield return new WaitForSeconds(0.05f);
            var matchScene = Object.FindObjectOfType<MatchSceneView>();
            var renderers = matchScene.gameObject.GetComponentsInChildren<Renderer>(true);
            foreach(var rend in renderers)
            {
                // sharedMaterials changes the material assets themselves, so every renderer that
                // uses a given material sees the new shader.
                foreach(var mat in rend.sharedMaterials)
                {
                    // Empty material slots and materials with no shader are skipped before the
                    // shader name is read.
                    if( mat == null )
                    {
                        continue;
                    }

                    if( mat.shader == null )
                    {
                        continue;
                    }

                    // A material is updated only when the library returns a shader for this exact
                    // name.
                    var remoteShader = shaderLibrary.GetShader( mat.shader.name );
                    if( remoteShader != null )
                    {
                        mat.shader = remoteShader;
                    }
                }
            }

            Debug.Log("All shaders reloaded!");
        }
    }
}
