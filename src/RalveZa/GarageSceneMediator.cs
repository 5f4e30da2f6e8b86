/*
 * Connects the garage scene view to its signals and services. It forwards single-touch drag
 * gestures from the garage drag signals to the view's turntable. It routes color-change and
 * unit-upgrade signals into the view. Once config is ready, it loads the optional background
 * texture and applies the bloom setting. Drag start and drag updates are filtered to one touch,
 * while drag end is always forwarded.
 */
using System;
using UnityEngine;

namespace RalveZa
{
	public class GarageSceneMediator : ListenerMediator
    {
        [Inject]
        public GarageSceneView view { get; set; }

        [Inject]
        public IInputService inputService { get; set; }

        [Inject]
        public IGraphicsOptionsService graphicsOptionsService { get; set; }

        [Inject]
        public GarageSceneOnDragStartSignal onDragStartSignal { get; set; }

        [Inject]
        public GarageSceneOnDragSignal onDragSignal { get; set; }

        [Inject]
        public GarageSceneOnDragEndedSignal onDragEndedSignal { get; set; }

        [Inject]
        public UserColorChangedSignal userColorChangedSignal { get; set; }

        [Inject]
        public UnitUpgradedSignal unitUpgradedSignal { get; set; }

        [Inject]
        public IBundledTexturesLibrary bundledTexturesLibrary { get; set; }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();

            RegisterListener<Gesture>(onDragStartSignal, OnDragStart, ListenerMediationEvent.WHILE_ENABLED);
            RegisterListener<Gesture>(onDragSignal, OnDrag, ListenerMediationEvent.WHILE_ENABLED);
            RegisterListener<Gesture>(onDragEndedSignal, OnDragEnded, ListenerMediationEvent.WHILE_ENABLED);

            // This is the parameterless registration, matching the argument-free
            // UpdateUnitTeamColor.
            RegisterListener(userColorChangedSignal, view.UpdateUnitTeamColor, ListenerMediationEvent.WHILE_ENABLED);
            // The UnitUpgradedSignalParams type argument selects that overload of
            // view.OnUnitUpgraded, not the parameterless one.
            RegisterListener<UnitUpgradedSignalParams>(unitUpgradedSignal, view.OnUnitUpgraded, ListenerMediationEvent.WHILE_ENABLED);
        }

        protected override void OnConfigReady()
        {
            base.OnConfigReady();

            // The texture is loaded only when both a renderer and an image id are set. The
            // callback writes to sharedMaterial, so every renderer using that material asset shows
            // the texture.
            if (view.bgRenderer != null && !String.IsNullOrEmpty(view.imageId))
            {
                bundledTexturesLibrary.LoadTexture(view.imageId, BundledTextureLibraryType.Generic, (Texture2D texture) => {
                    view.bgRenderer.sharedMaterial.SetTexture("_MainTex", texture);
                });
            }

            // The single bloom option controls both camera HDR and the bloom effect, so the two
            // are never out of step.
            bool bloomIsOn = graphicsOptionsService.IsGraphicsOptionActive(PlayerPrefsInt.GFX_BLOOM.key);
            view.garageCamera.hdr = bloomIsOn;
            view.bloom.enabled = bloomIsOn;
        }

        private void OnDragStart(Gesture gesture)
        {
            // Multi-finger gestures neither start nor move the turntable.
            if (gesture.touchCount != 1)
                return;

            view.turnTableView.OnDragStart(gesture.position, gesture.deltaPosition);
        }

        private void OnDrag(Gesture gesture)
        {
            if (gesture.touchCount != 1)
                return;

            view.turnTableView.OnDrag(gesture.position, gesture.deltaPosition);
        }

        private void OnDragEnded(Gesture gesture)
        {
            // There is no touch-count filter here, so the turntable receives the end even if the
            // finger count changed during the drag.
            view.turnTableView.OnDragEnded(gesture.position, gesture.deltaPosition);
        }
    }
}
