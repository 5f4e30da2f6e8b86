/*
 * Builds the scrollable senso grid for a set of units. UpdateUnits starts a coroutine that
 * destroys the existing buttons, then spawns one button per unit from the prefab, one per frame.
 * Each button gets its unit, whether its upgrade status is locked, and whether any of its skins is
 * owned. Once every button exists, they go to the radio button container, whose selection callback
 * SensoDeckCollectionMediator listens to. The grid and scroll view are then reset, and the
 * background collider widget is placed below the lowest button depth.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
    [RequireComponent(typeof(UIWidget))]
    public class SensoDeckCollectionView : View
    {
        #region Injections
        [Inject]
        public IBundledTexturesLibrary bundledTexturesLibrary { get; set; }

        [Inject]
        public IEntityUpgradeService entityUpgradeService { get; set; }

        [Inject]
        public IUnitInventoryService unitInventoryService { get; set; }

        #endregion

        #region Senso grid

        [Header("Senso Grid")]

        public SensoUpgradesSensoButtonView sensoButtonPrefab = null;

        public UIScrollView sensoButtonsScrollView = null;

        public UIGrid sensoButtonsGrid = null;

        public RadioButtonContainerView sensoButtonContainer = null;

        public UIWidget scrollViewBgColliderWidget = null;

        #endregion

        #region Components

        private UIWidget _widget = null;
        /// <summary>
        /// Cached on first read; RequireComponent guarantees a UIWidget exists on this GameObject.
        /// </summary>
        public UIWidget widget
        {
            get
            {
                if (this._widget == null)
                {
                    this._widget = this.GetComponent<UIWidget>();
                }

                return this._widget;
            }
        }

        #endregion

        #region Public API

        public void UpdateUnits(UnitModel[] units)
        {
            // Returns at once; buttons appear one per frame, and the container only receives them
            // after every unit is processed.
            this.StartCoroutine(this.UpdateUnitsCoroutine(units));
        }

        private IEnumerator UpdateUnitsCoroutine(UnitModel[] units)
        {
            ClearCurrentButtons();
            
            var buttons = new System.Collections.Generic.List<BaseRadioButtonView>();
            
            foreach(var unit in units)
            {
                // AddChild parents the prefab copy under the grid, and the added UIDragScrollView
                // lets a drag that starts on a button scroll the list.
                GameObject buttonGo = NGUITools.AddChild(this.sensoButtonsGrid.gameObject,this.sensoButtonPrefab.gameObject);
                SensoUpgradesSensoButtonView button = buttonGo.GetComponent<SensoUpgradesSensoButtonView>();

                buttons.Add(button);
                
                var dragScrollView = buttonGo.AddComponent<UIDragScrollView>();
                dragScrollView.scrollView = this.sensoButtonsScrollView;
                
                var currentUnitUpgrade = this.entityUpgradeService.GetCurrentUpgradeLevelForClass(unit.unitClass);

                // A unit with no current upgrade level counts as locked, the same rule
                // SensoDeckCollectionMediator applies when a senso is selected.
                UpgradeAvailabityStatus upgradeAvailability = UpgradeAvailabityStatus.UNAVAILABLE_LOCKED;

                if(currentUnitUpgrade != null)
                {
                    upgradeAvailability = this.entityUpgradeService.GetUpgradeAvailabityStatus (currentUnitUpgrade);
                }

                bool isUnitLocked = upgradeAvailability == UpgradeAvailabityStatus.UNAVAILABLE_LOCKED;

                bool ownsAnySkins = this.unitInventoryService.OwnsAnySkins (unit.UnitVo);

                button.UpdateValues(unit, isUnitLocked, ownsAnySkins, bundledTexturesLibrary);
                button.baseButton.SetButtonBlurred(false);
                button.presentable.PresentView();
                
                
                // Requests a re-layout each frame so buttons settle into grid positions as they
                // arrive.
                this.sensoButtonsGrid.repositionNow = true;
                
                // Waits one frame per unit, so ten units take about ten frames to build.
                yield return null;
            }

            // Setup scroll background
            this.sensoButtonContainer.SetButtons(buttons);
            this.sensoButtonsGrid.repositionNow = true;
            this.sensoButtonsScrollView.ResetPosition();

            // Example: button depths 20, 22 and 25 give a minimum of 20, so the collider widget
            // gets depth 10 and sits behind every button.
            var buttonDepth = buttons.Select((BaseRadioButtonView b) =>
            {
                return b.baseButton.widget.depth;
            }).Min();

            scrollViewBgColliderWidget.depth = buttonDepth - 10;
        }

        #endregion

        #region Private API

        private void ClearCurrentButtons()
        {
            // Destroys the button GameObjects first, then empties the container's list so it keeps
            // no references to destroyed objects.
            foreach (BaseRadioButtonView button in sensoButtonContainer.buttons) {
                Destroy(button.gameObject);
            }
            sensoButtonContainer.ClearButtons();
        }

        #endregion
    }
}
