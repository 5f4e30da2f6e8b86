/*
 * Builds and manages the HUD's action buttons for a selected unit and for the factory, taking
 * every button from one PoolManager pool that Awake fills with four prefab types.
 * PopulateUnitActions sorts each match action into a super power, unload or generic button and
 * places it in the matching grid. It then hands the whole set to radioButtonContainer. The factory
 * grid is filled one button at a time through AddUnitToFactoryGrid and AddSuperToFactoryGrid. Open
 * and Close present or hide the panel and its buttons. Close clears the buttons only when its hide
 * finishes and no Open has happened since. Clearing despawns buttons back under buttonsPoolParent
 * and destroys the trait views.
 */
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using strange.extensions.mediation.impl;
using UnityEngine;
using System;

namespace RalveZa
{
    [RequireComponent(typeof(UIWidget))]
    public class HudActionsPanelView : View
    {
        public Transform buttonsPoolParent;
        public UIGrid buttonsGrid;
        public UIGrid unloadGrid;
        public UIGrid factoryActionsGrid;
        public BasePresentableView presentable;
        public RadioButtonContainerView radioButtonContainer;
        public BasePresentableView factoryPresentable;
        public RadioButtonContainerView factoryRadioButtonContainer;
        
        public InputDetectable factoryPanelInputDetectable;

        [Header("Action Button Prefabs")]
        public HudFactoryActionButtonView factoryActionPrefab;
        public HudUnitActionButtonView unitActionPrefab;
        public HudUnitActionButtonView unloadActionPrefab;
        public HudSuperPowerActionButtonView superPowerActionPrefab;
        [AudioKeyProperty] public string showAudioKey;
        [AudioKeyProperty] public string hideAudioKey;
        public UITweener fundsBarFadeTweener;
        public float delayBetweenButtonStateChanges = 0.15f;

        [Header("Traits")]
        public HudUnitTraitView traitPrefab;
        public UIGrid traitGrid;

        [Header("More Info")]
        public UnitMoreInfoHandlerView moreInfoHandler;
        
        [Header("Camera")]
        public float zoomOutIfZoomHigherThan = 0.7f;
        public float zoomValueToZoomTo = 0.5f;

        /// <summary>
        /// One pool serves every action button prefab. Spawned instances are reused, so each spawn
        /// path resets the state it depends on.
        /// </summary>
        private SpawnPool actionButtonPool;
        private int numItemsPopulating;
        /// <summary>
        /// Set by Open and cleared by Close; the hide callback reads it to decide whether clearing
        /// is still wanted.
        /// </summary>
        private bool isOpening;

        [Inject] public IBundledTexturesLibrary bundledTexturesLibrary { get; set; }
        [Inject] public ISuperPowersService superPowersService { get; set; }
        [Inject] public IRarityColorService rarityColorService { get; set; }
        [Inject] public IMatchPlayers matchPlayers { get; set; }

        /// <summary>
        /// The last collection shown, compared by reference to skip a rebuild.
        /// </summary>
        private MatchActionCollection currentActions;

        protected override void Awake() 
        {
            base.Awake();
            // The pool lives under buttonsPoolParent, and despawned buttons return there, away
            // from the visible grids.
            actionButtonPool = PoolManager.Pools.Create(@"action_button_pool", buttonsPoolParent.gameObject);
            actionButtonPool.useLocalTransform = true;
            actionButtonPool.matchPoolLayer = true;

            var pool = new PrefabPool(factoryActionPrefab.transform);
            // Preload counts are 4 factory, 4 unit action, 3 unload and 3 super power instances,
            // created up front here.
            pool.preloadAmount = 4;
            actionButtonPool.CreatePrefabPool(pool);

            var pool2 = new PrefabPool(unitActionPrefab.transform);
            pool2.preloadAmount = 4;
            actionButtonPool.CreatePrefabPool(pool2);

            var pool3 = new PrefabPool(unloadActionPrefab.transform);
            pool3.preloadAmount = 3;
            actionButtonPool.CreatePrefabPool(pool3);

            var pool4 = new PrefabPool(superPowerActionPrefab.transform);
            pool4.preloadAmount = 3;
            actionButtonPool.CreatePrefabPool(pool4);
        }

        public HudFactoryActionButtonView AddUnitToFactoryGrid(UnitModel unit, int playerFunds, EntityUpgrade upgrade)
        {
            var go = actionButtonPool.Spawn(factoryActionPrefab.transform, factoryActionsGrid.transform).gameObject;
            var factoryActionButton = go.GetComponent<HudFactoryActionButtonView>();
            // A pooled instance may keep the transform it had when despawned, so position and
            // scale are reset.
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;

            var rarityVo = rarityColorService.GetRarityColors(unit.UnitVo.rarity_id);
            // The sky tint for the unit's rarity is handed to the button as its background colour.
            var bgColor = rarityVo.uiSkyTintColor;

            factoryActionButton.UpdateValues(unit, playerFunds, bgColor, bundledTexturesLibrary);
            factoryActionButton.baseButton.SetButtonBlurred(false);
            // Affordability is checked in UpdateValues and then re-evaluated against playerFunds.
            factoryActionButton.UpdateCostAvailability(playerFunds);
            factoryActionButton.presentable.PresentView(true);
            return factoryActionButton;
        }

        public HudSuperPowerActionButtonView AddSuperToFactoryGrid(string id, int playerFunds, EntityUpgrade upgrade)
        {
            var go = actionButtonPool.Spawn(superPowerActionPrefab.transform, factoryActionsGrid.transform).gameObject;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            var actionButton = go.GetComponent<HudSuperPowerActionButtonView>();
            
            var rarityVo = rarityColorService.GetRarityColors(upgrade.rarityId);
            var bgColor = rarityVo.uiSkyTintColor;
            
            actionButton.UpdateValuesWithComponent(upgrade, matchPlayers.currentPlayer.funds, bgColor, bundledTexturesLibrary);
            actionButton.baseButton.SetButtonBlurred(false);
            actionButton.presentable.PresentView(true);

            actionButton.superPowerId = id;
            // Replace strips every occurrence of the prefix, so an id of superpower-x shows as x.
            actionButton.nameLabel.SetLabel(id.Replace("superpower-",string.Empty));
            // Affordability is evaluated against the funds the caller passes.
            actionButton.UpdateCostAvailability(playerFunds);
            
            return actionButton;
        }

        public void PopulateUnitActions(MatchActionCollection unitActions) 
        {
            // This is a reference check: the same collection instance is not rebuilt, but a
            // different instance holding identical actions is.
            if (currentActions == unitActions)
                return;

            currentActions = unitActions;
            // Old buttons are despawned before new ones are spawned, so the pool can hand the same
            // instances back out.
            ClearCurrentButtons();

            presentable.gameObject.SetActive(true);
               
            numItemsPopulating = unitActions.Count();
            var newButtons = new List<BaseRadioButtonView>();

            foreach (IMatchAction action in unitActions)
            {
                var superPowerAction = action as BaseSuperPowerAction;
                var unloadUnitAction = action as UnloadUnitAction;

                // The order of checks decides the button type: super power first, then unload,
                // then the generic unit action. Super power buttons go into factoryActionsGrid,
                // unload buttons into unloadGrid and the rest into buttonsGrid, yet all share one
                // radio group.
                if (superPowerAction != null)
                {
                    CreateSuperPowerAction(newButtons, superPowerAction);
                }
                else if (unloadUnitAction != null)
                {
                    CreateUnloadAction(newButtons, action);
                }
                else
                {
                    CreateUnitAction(newButtons, action);
                }
            }

            radioButtonContainer.SetButtons(newButtons);
            // The grids are flagged to reposition so the newly spawned children are laid out
            // again.
            buttonsGrid.repositionNow = true;
            unloadGrid.repositionNow = true;
        }

        private void CreateUnitAction(List<BaseRadioButtonView> buttons, IMatchAction unitAction)
        {
            var actionButtonGo = actionButtonPool.Spawn(unitActionPrefab.transform, buttonsGrid.transform).gameObject;
            HandleUnitActionButton(actionButtonGo, buttons, unitAction);
        }

        private void CreateUnloadAction(List<BaseRadioButtonView> buttons, IMatchAction unitAction)
        {
            var actionButtonGo = actionButtonPool.Spawn(unloadActionPrefab.transform, unloadGrid.transform).gameObject;
            HandleUnitActionButton(actionButtonGo, buttons, unitAction);
        }

        private void HandleUnitActionButton(GameObject buttonGo, List<BaseRadioButtonView> buttons, IMatchAction unitAction)
        {
            // Only the position of the pooled instance is reset here; scale is left as spawned.
            buttonGo.transform.localPosition = Vector3.zero;
            var actionButton = buttonGo.GetComponent<HudUnitActionButtonView>();

            buttons.Add(actionButton);
            actionButton.UpdateValues(unitAction, bundledTexturesLibrary);
            actionButton.baseButton.SetButtonBlurred(false);
            actionButton.presentable.PresentView(true);
        }

        private void CreateSuperPowerAction(List<BaseRadioButtonView> buttons, BaseSuperPowerAction unitAction)
        {
            var actionButtonGo = actionButtonPool.Spawn(superPowerActionPrefab.transform, factoryActionsGrid.transform).gameObject;
            actionButtonGo.transform.localPosition = Vector3.zero;
            var actionButton = actionButtonGo.GetComponent<HudSuperPowerActionButtonView>();

            buttons.Add(actionButton);
            actionButton.UpdateValues(unitAction, bundledTexturesLibrary);
            actionButton.baseButton.SetButtonBlurred(false);
            actionButton.presentable.PresentView(true);
        }

        public void Open(bool animated = true)
        {
            // The flag is set so a pending close callback does not clear the buttons.
            isOpening = true;
            presentable.PresentView(animated);
            SetButtonsVisible(true, animated);
        }

        public void Close(bool animated = true)
        {
            isOpening = false;
            SetButtonsVisible(false);

            // Example: Close starts the hide, then Open runs before the hide ends and sets
            // isOpening. When this callback fires, it keeps the buttons that Open has just shown.
            presentable.HideView(true, delegate {
                if(!isOpening)
                    ClearCurrentButtons();
            });
        }

        public void ClearCurrentButtons()
        {
            GameObjectUtil.DestroyAllChildren(traitGrid.transform);
            // Must run before ClearButtons, because SetButtonsVisible walks
            // radioButtonContainer.buttons.
            SetButtonsVisible(false, false);
            
            // Passing true also collects inactive buttons, so hidden ones are despawned too.
            var actionButtons = buttonsGrid.GetComponentsInChildren<BaseRadioButtonView>(true);
            for (var i = 0; i < actionButtons.Length; i++)
            {
                actionButtonPool.Despawn(actionButtons[i].transform, buttonsPoolParent);
            }

            radioButtonContainer.ClearButtons();
        }
        
        public void ClearCurrentFactoryButtons()
        {
            // Clears the factory grid the same way; trait views are destroyed outright rather than
            // despawned.
            GameObjectUtil.DestroyAllChildren(traitGrid.transform);
            SetButtonsVisible(false, false);
            
            var actionButtons = factoryActionsGrid.GetComponentsInChildren<BaseRadioButtonView>(true);
            for (var i = 0; i < actionButtons.Length; i++)
            {
                actionButtonPool.Despawn(actionButtons[i].transform, buttonsPoolParent);
            }

            factoryRadioButtonContainer.ClearButtons();
        }

        private void SetButtonsVisible(bool visible, bool animated = true)
        {
            foreach (var buttonView in radioButtonContainer.buttons)
            {
                // The cast requires every button in the radio container to derive from
                // HudBaseActionButtonView; any other type throws InvalidCastException.
                var actionButtonView = (HudBaseActionButtonView) buttonView;
                actionButtonView.presentable.SetVisible(visible, animated);
            }
        }

    }
}
