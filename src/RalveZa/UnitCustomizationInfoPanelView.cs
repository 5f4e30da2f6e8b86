/*
 * Fills a unit or super-power info panel and sets up its shared action button. SetEntityUpgrade
 * must run first: it stores the upgrade and skin that the later methods read, refreshes the level
 * and name labels, the stat cells and the traits, and initialises the upgrade, recruit and equip
 * button components. Each SetButtonTo*, SetUpgradeButton, SetLocked or similar call then enables
 * at most one of those components, relabels actionButton and sets its cost. Super powers swap the
 * stats and traits sections for the description section. Multi-price recruiting uses two extra
 * price buttons whose containers stay hidden until ShowMultiRecruitButton is called.
 */
using strange.extensions.mediation.impl;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using PathologicalGames;

namespace RalveZa
{
    public class UnitCustomizationInfoPanelView : View
    {
        [Inject] public IBundledTexturesLibrary bundledTextureLibrary { get; set; }
        [Inject] public IServerTimeService serverTimeService { get; set; }
        [Inject] public IUnitTraitService unitTraitService { get; set; }
        [Inject] public IUnitModelFactory unitModelFactory { get; set; }
        [Inject] public ISuperPowersService superPowersService { get; set; }

        /// <summary>
        /// Reflects only the root presentable, not the stats, traits or description sub-panels.
        /// </summary>
        public bool isVisible { get { return presentable.isVisible; } }

        public BasicButtonView button;
        public UIWidget framesContainer;
        public UIWidget panelBgWidget;
        public BasePresentableView presentable;
        public BasicButtonView showHidePanelButton;

        // Basic Info Panel
        [Header("Basic Info")]
        public TimerView timerView;
        public LocalizedLabel levelLabel;
        public LocalizedLabel nameLabel;
        public LocalizedLabel timerLabel;

        public BasicButtonWithCost actionButton;

        public UpgradeUnitButtonView upgradeButton;
        public EquipUnitButtonView equipButton;
        public RecruitUnitButtonView recruitButton;

        public LocalizedLabel noUpgradeAvailableLabel;

        public UIWidget lockedContainer;
        public LocalizedLabel lockedInfoLabel;

        public GameObject healthBarGo;
        public LocalizedLabel maxHpLabel;

        public UITexture icon;

        // Multi-price Section
        [Header("Multi-price Info")]
        public GameObject secondPriceGo;
        public BasicButtonWithCost secondPriceButton;
        public RecruitUnitButtonView secondRecruitButton;

        public GameObject thirdPriceGo;
        public BasicButtonWithCost thirdPriceButton;
        public RecruitUnitButtonView thirdRecruitButton;

        // Stats Panel
        [Header("Stat Cells")]
        public BasePresentableView statsPresentable;

        public UnitInfoStatCellView healthStatCell;
        public UnitInfoStatCellView attackStatCell;
        public UnitInfoStatCellView movementStatCell;
        public UnitInfoStatCellView attackRangeStatCell;
        public UnitInfoStatCellView pointValueStatCell;

        private PathologicalGames.SpawnPool abilityCellPool;
        private List<UnitInfoAbilityCellView> abilityCells = new List<UnitInfoAbilityCellView>();

        // Ability Panel
        [Header("Ability Cells")]
        public UnitInfoAbilityCellView abilityCellPrefab;
        public UIGrid abilityCellsGrid;
        public Transform abilityCellPoolParent;

        // Description Panel
        [Header("Description")]
        public BasePresentableView descriptionPresentable;
        public UIWidget descriptionContainer;
        public LocalizedLabel descriptionLabel;

        // Traits Panel
        [Header("Traits")]
        public BasePresentableView traitsPresentable;
        public HudUnitTraitView traitPrefab;
        public UIGrid traitGrid;

        // Unit
        public EntityUpgrade associatedEntityUpgrade { get; private set; }
        /// <summary>
        /// Starts as the upgrade's own skinId. SetCurrentSkin can replace it, and it is the skin
        /// passed to the recruit and equip buttons.
        /// </summary>
        public string currentSkinId { get; private set; }

        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// A null upgrade is handled like a unit: stats and traits are presented and the
        /// description is hidden. The super-power branch only presents the description and relies
        /// on UpdateStatsSection having already made stats and traits invisible.
        /// </summary>
        public void PresentViews()
        {
            presentable.PresentView();

            if (associatedEntityUpgrade == null || associatedEntityUpgrade.type != EntityUpgradeType.SuperPower)
            {
                statsPresentable.PresentView();
                traitsPresentable.PresentView();
                descriptionPresentable.HideView();
            }
            else
            {
                descriptionPresentable.PresentView();
            }
        }

        public void HideViews()
        {
            presentable.HideView();
        }

        /// <summary>
        /// Toggling all three sections swaps stats and traits with the description, as long as they
        /// start in opposite states. Super powers return early because their layout is fixed to the
        /// description.
        /// </summary>
        public void ToggleStats()
        {
            if (associatedEntityUpgrade.type == EntityUpgradeType.SuperPower)
            {
                return;
            }

            statsPresentable.ToggleVisibility();
            traitsPresentable.ToggleVisibility();
            descriptionPresentable.ToggleVisibility();

            // The description text is refreshed only when the toggle has just made it active, so
            // text and anchors are current when it appears.
            if (descriptionPresentable.isActiveAndEnabled)
            {
                UpdateDescriptionSection();
            }
        }

        /// <summary>
        /// The upgrade and skin are assigned before anything else because UpdateMainSection and the
        /// button Init calls read them. A null nextUpgrade makes the stat cells compare the current
        /// upgrade with itself.
        /// </summary>
        public void SetEntityUpgrade(EntityUpgrade currentUpgrade, EntityUpgrade nextUpgrade = null, bool upgradeInProgress = false)
        {
            associatedEntityUpgrade = currentUpgrade;
            currentSkinId = currentUpgrade.skinId;

            UpdateMainSection();
            UpdateStatsSection(nextUpgrade, upgradeInProgress);
            upgradeButton.Init(currentUpgrade);
            recruitButton.Init(currentUpgrade.classId, currentSkinId);
            secondRecruitButton.Init(currentUpgrade.classId, currentSkinId);
            // Only the third recruit button is told to use the second price, which pairs it with
            // the second price entry.
            thirdRecruitButton.Init(currentUpgrade.classId, currentSkinId, usesSecondPrice: true);
            // Each new upgrade starts with both extra price containers inactive.
            HideMultiRecruitButton();
            equipButton.Init(currentUpgrade.classId, currentSkinId);

            // The icon is cleared before the asynchronous load so the previous entity's texture is
            // not left showing. Non-unit types end with no icon.
            icon.mainTexture = null;
            if(currentUpgrade.type == EntityUpgradeType.Unit)
            {
                bundledTextureLibrary.LoadUnitTexture(currentUpgrade.iconId, (t) =>
                {
                    icon.mainTexture = t;
                });
            }

            // Super powers hide the health bar and force the description on. Other types hide the
            // description only if it is currently active.
            if (currentUpgrade.type == EntityUpgradeType.SuperPower)
            {
                healthBarGo.SetActive(false);
                descriptionPresentable.SetVisible(true);
                UpdateDescriptionSection();
            }
            else if (descriptionPresentable.isActiveAndEnabled)
            {
                descriptionPresentable.SetVisible(false);
            }
        }

        /// <summary>
        /// An expiration of 0 means no timer, so the time label is hidden. Otherwise the remaining
        /// time is the expiration minus server time; for example 1000 and 940 give 60. A past
        /// expiration passes a negative value unchanged.
        /// </summary>
        public void SetTimer(long timerExpiration)
        {
            if (timerExpiration == 0L)
            {
                timerView.timeLabel.gameObject.SetActive(false);
                return;
            }
            timerView.timeLabel.gameObject.SetActive(true);

            long serverSeconds = serverTimeService.GetServerTimeSinceEpoch();
            timerView.SetTimer(timerExpiration - serverSeconds);
        }

        /// <summary>
        /// Shows the separate timerLabel, then starts the countdown through SetTimer.
        /// </summary>
        public void SetUpgradeInProgress(long timerExpiration)
        {
            timerLabel.gameObject.SetActive(true);
            SetTimer(timerExpiration);
        }

        /// <summary>
        /// Shows the locked notice with the unlock level and hides the action button. It leaves
        /// noUpgradeAvailableLabel as it is.
        /// </summary>
        public void SetLocked(long unlocksAtLevel)
        {
            lockedContainer.gameObject.SetActive(true);
            lockedInfoLabel.SetLabel("UNIT_UPGRADES_UNIT_AVAILABLE_AT_LEVEL", unlocksAtLevel);

            actionButton.presentableView.HideView();
        }

        /// <summary>
        /// Shows the no-upgrade notice with the required level and hides the action button.
        /// </summary>
        public void SetInsufficientCorpLevel(int lvl)
        {
            noUpgradeAvailableLabel.gameObject.SetActive(true);
            this.noUpgradeAvailableLabel.SetLabel("UNIT_UPGRADES_NO_UPGRADE_AVAILABLE", lvl);

            actionButton.presentableView.HideView();
        }

        public void SetUnitMaxLevel()
        {
            noUpgradeAvailableLabel.gameObject.SetActive(true);
            noUpgradeAvailableLabel.SetLabel("UNIT_UPGRADES_UNIT_MAX_LEVEL");

            actionButton.presentableView.HideView();
        }

        /// <summary>
        /// Only the upgrade component stays enabled, so it handles the click. The cost is taken
        /// from the next upgrade's input_tag_records.
        /// </summary>
        public void SetButtonToUpgrade(UnitInventoryUnitItemData nextUpgradeData, bool hasSufficientFunds)
        {
            upgradeButton.enabled = true;
            equipButton.enabled = false;
            recruitButton.enabled = false;
            HideMultiRecruitButton();

            actionButton.presentableView.PresentView();
            actionButton.SetButtonEnabled(true);
            actionButton.label.SetLabel("UNIT_CUSTOMIZE_UPGRADE_BUTTON");
            actionButton.SetCostVisible(true);
            actionButton.SetCostContent(nextUpgradeData.upgradeVO.input_tag_records, hasSufficientFunds);
        }

        /// <summary>
        /// Reuses noUpgradeAvailableLabel and writes the text directly, not through a localization
        /// key. For example 3 owned and 5 needed gives "3/5". With the defaults it shows "0/0".
        /// </summary>
        public void SetSkinCount(int numberOfUnitSkinsOwned = 0, int numberOfSkinsToNextUpgrade = 0)
        {
            noUpgradeAvailableLabel.gameObject.SetActive(true);
            noUpgradeAvailableLabel.localizedText = string.Format("{0}/{1}", numberOfUnitSkinsOwned, numberOfSkinsToNextUpgrade);
            actionButton.presentableView.HideView();
        }

        /// <summary>
        /// An empty price list only hides the action button and returns, leaving labels and enabled
        /// components as they were. hasSufficientFunds is read in parallel by index, so it needs at
        /// least as many entries as are used.
        /// </summary>
        public void SetUpgradeButton(List<Dictionary<string, int>> prices, List<bool> hasSufficientFunds, bool upgradeConfirm = false)
        {
            if (prices.Count == 0)
            {
                actionButton.presentableView.HideView(false);
                return;
            }

            noUpgradeAvailableLabel.gameObject.SetActive(false);

            upgradeButton.enabled = true;
            equipButton.enabled = false;
            recruitButton.enabled = false;
            HideMultiRecruitButton();

            actionButton.SetButtonEnabled(true);
            actionButton.label.SetLabel(prices.Count > 0 ? "UNIT_CUSTOMIZE_UPGRADE_BUTTON" : "UNIT_CUSTOMIZE_RECRUIT_BUTTON");
            actionButton.SetCostVisible(prices.Count > 0);

            // With two or more prices, the first two go to the second and third price buttons, and
            // entries beyond the second are ignored. actionButton gets no cost content in this
            // case, and the price containers stay hidden until ShowMultiRecruitButton. With
            // exactly one price, the cost goes on actionButton.
            if (prices.Count > 1)
            {
                SetupRecruitButton(secondPriceButton, secondRecruitButton, prices[0], hasSufficientFunds[0]);
                SetupRecruitButton(thirdPriceButton, thirdRecruitButton, prices[1], hasSufficientFunds[1]);
            }
            else if (prices.Count == 1)
            {
                actionButton.SetCostContent(prices[0], hasSufficientFunds[0]);
            }

            // Only turns the confirm state on; nothing here turns it back off.
            if (upgradeConfirm)
            {
                upgradeButton.SetConfirmState(true);
            }

            actionButton.presentableView.PresentView();
        }

        /// <summary>
        /// Equip has no cost, so the cost display is hidden and the skin type is reset to Default.
        /// </summary>
        public void SetButtonToEquip()
        {
            upgradeButton.enabled = false;
            equipButton.enabled = true;
            recruitButton.enabled = false;
            HideMultiRecruitButton();

            actionButton.presentableView.PresentView();
            actionButton.SetButtonEnabled(true);
            actionButton.skinType = BasicButtonView.SkinType.Default;
            actionButton.label.SetLabel("UNIT_CUSTOMIZE_SELECT_SKIN_BUTTON");
            actionButton.SetCostVisible(false);
        }

        /// <summary>
        /// The recruit component is enabled with the recruit signal on, and actionButton itself is
        /// set up as the priced recruit button.
        /// </summary>
        public void SetButtonToRecruit(Dictionary<string, int> price, bool hasSufficientFunds)
        {
            upgradeButton.enabled = false;
            equipButton.enabled = false;
            recruitButton.enabled = true;
            recruitButton.sendRecruitSignal = true;
            HideMultiRecruitButton();

            SetupRecruitButton(actionButton, recruitButton, price, hasSufficientFunds);
        }

        /// <summary>
        /// The recruit component is enabled with the signal off and with disable-on-click and
        /// hide-on-click off, so the main button stays usable after a click. It shows no cost. The
        /// two prices go to the extra buttons, whose containers remain hidden until
        /// ShowMultiRecruitButton.
        /// </summary>
        public void SetupMultiPriceButton(Dictionary<string, int> price1, bool hasSufficientFunds1, Dictionary<string, int> price2, bool hasSufficientFunds2)
        {
            upgradeButton.enabled = false;
            equipButton.enabled = false;
            recruitButton.enabled = true;
            recruitButton.sendRecruitSignal = false;
            recruitButton.disableOnClick = false;
            recruitButton.hideOnClick = false;
            HideMultiRecruitButton();

            actionButton.presentableView.PresentView();
            actionButton.SetButtonEnabled(true);
            actionButton.skinType = BasicButtonView.SkinType.Default;
            actionButton.label.SetLabel("UNIT_CUSTOMIZE_RECRUIT_BUTTON");
            actionButton.SetCostVisible(false);

            SetupRecruitButton(secondPriceButton, secondRecruitButton, price1, hasSufficientFunds1);
            SetupRecruitButton(thirdPriceButton, thirdRecruitButton, price2, hasSufficientFunds2);
        }

        /// <summary>
        /// Activates and presents the given button with the recruit label, Default skin and a
        /// visible cost. The click flags follow affordability: with enough funds the recruit view
        /// disables and hides on click, and without enough funds it stays in place.
        /// sendRecruitSignal is not changed here.
        /// </summary>
        private void SetupRecruitButton(BasicButtonWithCost buttonCost, RecruitUnitButtonView recruitButtonView, Dictionary<string, int> price, bool hasSufficientFunds)
        {
            buttonCost.gameObject.SetActive(true);
            buttonCost.presentableView.PresentView();
            buttonCost.SetButtonEnabled(true);
            buttonCost.label.SetLabel("UNIT_CUSTOMIZE_RECRUIT_BUTTON");
            buttonCost.SetCostVisible(true);
            buttonCost.skinType = BasicButtonView.SkinType.Default;
            buttonCost.SetCostContent(price, hasSufficientFunds, false);

            if (!hasSufficientFunds)
            {
                recruitButtonView.disableOnClick = false;
                recruitButtonView.hideOnClick = false;
            }
            else
            {
                recruitButtonView.disableOnClick = true;
                recruitButtonView.hideOnClick = true;
            }
        }

        public void ShowMultiRecruitButton()
        {
            secondPriceGo.SetActive(true);
            thirdPriceGo.SetActive(true);
        }

        public void HideMultiRecruitButton()
        {
            secondPriceGo.SetActive(false);
            thirdPriceGo.SetActive(false);
        }

        /// <summary>
        /// Checks only the second container; Show and Hide always switch both together, so it
        /// stands for both.
        /// </summary>
        public bool IsMultiRecruitButtonActive()
        {
            return secondPriceGo.activeSelf;
        }

        /// <summary>
        /// All three components are disabled, so none of them handles the rush click.
        /// </summary>
        public void SetButtonToUpgradeRush(Dictionary<string, int> price, bool hasSufficientFunds)
        {
            upgradeButton.enabled = false;
            equipButton.enabled = false;
            recruitButton.enabled = false;
            HideMultiRecruitButton();

            actionButton.presentableView.PresentView();
            actionButton.SetButtonEnabled(true);
            actionButton.label.SetLabel("UNIT_CUSTOMIZE_RUSH_UPGRADE_BUTTON");
            actionButton.SetCostVisible(true);
            actionButton.SetCostContent(price, hasSufficientFunds);
        }

        /// <summary>
        /// Changing the skin refreshes the labels and re-initialises the recruit and equip buttons
        /// with the new skin id. The icon, stats and traits are not reloaded.
        /// </summary>
        public void SetCurrentSkin(string skinId)
        {
            currentSkinId = skinId;
            UpdateMainSection();
            recruitButton.Init(associatedEntityUpgrade.classId, currentSkinId);
            secondRecruitButton.Init(associatedEntityUpgrade.classId, currentSkinId);
            thirdRecruitButton.Init(associatedEntityUpgrade.classId, currentSkinId, usesSecondPrice: true);
            equipButton.Init(associatedEntityUpgrade.classId, currentSkinId);
        }

        // Update

        private void UpdateMainSection()
        {
            // A level of 0 or below hides both the level and the name behind "?".
            if (associatedEntityUpgrade.upgradeLevel > 0)
            {
                levelLabel.SetLabel(associatedEntityUpgrade.upgradeLevel.ToString());
                nameLabel.SetLabel(associatedEntityUpgrade.product.name);
            }
            else
            {
                levelLabel.SetLabel("?");
                nameLabel.SetLabel("?");
            }
        }

        /// <summary>
        /// Super powers hide the stats and traits. Units build two models from the current and next
        /// entity ids so each cell can show the current value against the upgraded one.
        /// </summary>
        private void UpdateStatsSection(EntityUpgrade nextUpgradeUnitModel = null, bool upgradeInProgress = false)
        {
            EntityUpgrade currentUpgradeModel = associatedEntityUpgrade;
            EntityUpgrade nextUpgradeModel = nextUpgradeUnitModel ?? currentUpgradeModel;

            if (currentUpgradeModel.type == EntityUpgradeType.SuperPower)
            {
                statsPresentable.SetVisible(false);
                traitsPresentable.SetVisible(false);
            }
            else
            {
                statsPresentable.SetVisible(true);
                traitsPresentable.SetVisible(true);
                UnitModel unit = unitModelFactory.CreateUnitModel(currentUpgradeModel.entityId);
                UnitModel upgradedUnit = unitModelFactory.CreateUnitModel(nextUpgradeModel.entityId);

                UpdateUnitStatsSection(unit, upgradedUnit, upgradeInProgress);
            }
        }

        /// <summary>
        /// Health, attack and movement show "disabled" at level 0 or below. The point value is
        /// always filled.
        /// </summary>
        private void UpdateUnitStatsSection(UnitModel unit, UnitModel upgradedUnit, bool upgradeInProgress = false)
        {
            List<AttackComponentModel> attackComps1 = unit.GetAttackComponents();
            List<AttackComponentModel> attackComps2 = upgradedUnit.GetAttackComponents();

            healthBarGo.SetActive(true);
            if (associatedEntityUpgrade.upgradeLevel > 0)
            {
                this.maxHpLabel.SetLabel("UNIT_HP", unit.hpMax);
                this.healthStatCell.SetValues(unit.hpMax, upgradedUnit.hpMax, upgradeInProgress);
            }
            else
            {
                this.maxHpLabel.SetLabel("?");
                this.healthStatCell.SetValuesDisabled();
            }

            // Attack uses the damage of the first attack component only, and 0 when the unit has
            // none.
            int atk1 = attackComps1.Count > 0 ? attackComps1[0].damage : 0;
            int atk2 = attackComps2.Count > 0 ? attackComps2[0].damage : 0;

            if (associatedEntityUpgrade.upgradeLevel > 0)
            {
                this.attackStatCell.SetValues(atk1, atk2, upgradeInProgress);
            }
            else
            {
                this.attackStatCell.SetValuesDisabled();
            }

            if (associatedEntityUpgrade.upgradeLevel > 0)
            {
                this.movementStatCell.SetValues(unit.movePoints, upgradedUnit.movePoints, upgradeInProgress);
            }
            else
            {
                this.movementStatCell.SetValuesDisabled();
            }

            // The range shows a single value such as "2", or the first and last entries, so
            // [1,2,3] becomes "1-3". It is disabled when there is no attack component, the range
            // list is empty, or the level is 0 or below.
            if (attackComps1.Count > 0 && attackComps1[0].range.Count > 0 && associatedEntityUpgrade.upgradeLevel > 0)
            {
                List<int> rangeList = attackComps1[0].range;
                if (rangeList.Count == 1)
                {
                    this.attackRangeStatCell.SetValuesSimple(rangeList[0].ToString());
                }
                else
                {
                    this.attackRangeStatCell.SetValuesSimple(string.Format("{0}-{1}", rangeList[0], rangeList[rangeList.Count - 1]));
                }
            }
            else
            {
                this.attackRangeStatCell.SetValuesDisabled();
            }

            this.pointValueStatCell.SetValues(unit.pointValue, upgradedUnit.pointValue, upgradeInProgress);

            // Traits always come from the current unit, never the upgraded one.
            UpdateTraits(unit);
        }

        private void UpdateTraits(UnitModel unit)
        {
            UnitTraitInfo[] traits = unitTraitService.GetUnitTraits(unit);

            // The grid is cleared and rebuilt from scratch on every update, so traits never
            // duplicate across calls.
            GameObjectUtil.DestroyAllChildren(traitGrid.transform);
            foreach (UnitTraitInfo traitInfo in traits)
            {
                GameObject pos = NGUITools.AddChild(traitGrid.gameObject, traitPrefab.gameObject);
                HudUnitTraitView posView = pos.GetComponent<HudUnitTraitView>();
                posView.Init(traitInfo, bundledTextureLibrary);
                posView.HideArrows();
            }

            // Repositions immediately and again one frame later through the coroutine, so the
            // layout is redone after this frame's child changes have settled.
            traitGrid.repositionNow = true;

            StartCoroutine(RepositionAgain());
        }

        IEnumerator RepositionAgain()
        {
            yield return null;
            this.traitGrid.repositionNow = true;
        }

        private void UpdateDetails()
        {
            UpdateDescriptionSection();
        }

        /// <summary>
        /// Returns every tracked ability cell to the pool under abilityCellPoolParent, empties the
        /// list, then repositions the grid so it collapses.
        /// </summary>
        private void UpdateAbilitiesSection()
        {
            foreach (UnitInfoAbilityCellView cell in abilityCells)
            {
                abilityCellPool.Despawn(cell.transform, abilityCellPoolParent);
            }
            abilityCells.Clear();
            abilityCellsGrid.repositionNow = true;
        }

        /// <summary>
        /// Level 0 shows "?" in place of the description. Anchors in the description, frames and
        /// background containers are then updated so they fit the new text length.
        /// </summary>
        public void UpdateDescriptionSection()
        {
            string text = associatedEntityUpgrade.upgradeLevel == 0 ? "?" : associatedEntityUpgrade.product.description;
            descriptionLabel.SetLabel(text);

            GUIUtils.UpdateAnchorsInAllChildren(descriptionContainer.gameObject);
            GUIUtils.UpdateAnchorsInAllChildren(framesContainer.gameObject);
            GUIUtils.UpdateAnchorsInAllChildren(panelBgWidget.gameObject);
        }
    }
}
