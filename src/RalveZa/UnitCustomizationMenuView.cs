/*
 * Holds the customization menu's skin list and focused index, forwards skin selection and
 * celebrations to the 3D scene and the info panel, and dispatches refreshState whenever the
 * mediator must rebuild the panel. Init must run first, because it sets the scene, skin list and
 * upgrade that the other methods use. Init clears unitInitialized and SetEntityUpgrade sets it,
 * which lets the mediator's refresh tell whether an upgrade still has to be assigned.
 */
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using System;
using UnityEngine;

namespace RalveZa
{
    [RequireComponent(typeof(UIWidget))]
    [RequireComponent(typeof(BasePresentableView))]
    public class UnitCustomizationMenuView : View
    {
        public BasicButtonView prevSkinButton;
        public BasicButtonView nextSkinButton;
        public UnitCustomizationInfoPanelView infoPanel;
        public UnitCustomizationTurntableInputView turntableInput;

        private BasePresentableView _presentable;

        public readonly Signal refreshState = new Signal();

        public void Init(EntityUpgrade upgrade, string[] shopSkinIds, IUnitCustomizationScene scene)
        {
            unitInitialized = false;

            associatedEntityUpgrade = upgrade;
            this.scene = scene;
            skinIds = shopSkinIds;
            // Array.IndexOf returns -1 when the upgrade's skin is not in shopSkinIds.
            focussedSkinIndex = Array.IndexOf(skinIds, upgrade.skinId);
            turntableInput.Init(scene);

            UpdateSkinNavButtons();

            // The scene and skin list are set before this dispatch because the mediator's refresh
            // may call SetEntityUpgrade, which uses scene.
            refreshState.Dispatch();

            // Activate the zoomed mode since we came from a zoomed in state
            scene.SetZoomedModeActive(true, animate: false);
        }

        public void SetEntityUpgrade(EntityUpgrade upgrade, EntityUpgrade upgradePreviewUnit = null, bool upgradeInProgress = false)
        {
            // The info panel and the scene both receive the in-progress flag, so the stat display
            // and the scene's progress state stay in step.
            unitInitialized = true;
            associatedEntityUpgrade = upgrade;
            infoPanel.SetEntityUpgrade(upgrade, upgradePreviewUnit, upgradeInProgress);
            scene.SetUpgradeProgressState(upgradeInProgress);
        }

        public void PlayUpgradeCelebration()
        {
            scene.OnUnitUpgraded();
        }

        public void PlayEquipCelebration()
        {
            scene.OnUnitEquipped();
        }

        public void PlayPurchaseCelebration()
        {
            scene.OnUnitPurchased();
        }

        #region Internal Methods

        public void UpdateSkinNavButtons()
        {
			// Prev is enabled only above the first index and next only below the last; for
			// example, with 3 skins at index 0 only next is enabled.
			prevSkinButton.SetButtonEnabled(focussedSkinIndex > 0);
			nextSkinButton.SetButtonEnabled(focussedSkinIndex < skinIds.Length - 1);
        }

        public void OnPrevSkinButtonClicked(BasicButtonView button)
        {
            focussedSkinIndex = Mathf.Max(0, focussedSkinIndex - 1);
            OnSelectedSkinChanged();
        }

        public void OnNextSkinButtonClicked(BasicButtonView button)
        {
            // Clamped to the last index: with 3 skins at index 2, the index stays 2.
            focussedSkinIndex = Mathf.Min(skinIds.Length - 1, focussedSkinIndex + 1);
            OnSelectedSkinChanged();
        }

        public void OnSelectedSkinChanged()
        {
            UpdateSkinNavButtons();
            // The scene, the info panel and then the mediator's refresh all follow the new focused
            // skin.
            string skinId = skinIds[focussedSkinIndex];
            scene.SelectSkin(skinId);
            infoPanel.SetCurrentSkin(skinId);

            refreshState.Dispatch();
        }

        public void OnInfoPanelExpandChanged(bool isExpanded)
        {
            prevSkinButton.presentableView.SetVisible(!isExpanded);
            nextSkinButton.presentableView.SetVisible(!isExpanded);
        }

        public void OnInfoPanelExpandClicked(BasicButtonView button)
        {

        }

        public void OnMenuHiding()
        {
            if (scene is GarageSceneView)
            {
                return; // No hiding the scene in sensory, garage RT is always in the scene
            }

            scene.SetVisibility(false);
        }
        #endregion
        #region Public Properties

        public string[] skinIds { get; private set; }
        public int focussedSkinIndex { get; set; }
        public EntityUpgrade associatedEntityUpgrade { get; private set; }
        public IUnitCustomizationScene scene { get; private set; }

        public BasePresentableView presentable
        {
            get
            {
                if (_presentable == null)
                {
                    // Looked up once and then cached in _presentable.
                    _presentable = GetComponent<BasePresentableView>();
                }

                return _presentable;
            }
        }

        public bool unitInitialized { get; private set; }

        #endregion

        public void OnToggleZoomClicked(BasicButtonView button)
        {
        }

        public void OnPanelPresentStateChanged(PresentState state)
        {
            // Panel state changes are ignored while the whole menu is hidden.
            if (!presentable.isVisible)
            {
                return;
            }

            // Zoomed mode is on exactly when the info panel is not visible.
            scene.SetZoomedModeActive(!infoPanel.isVisible, animate: false);
        }
    }
}
