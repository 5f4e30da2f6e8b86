/*
 * Shows a super power as a HUD button with an icon, a cost, an info panel and a confirm step. It
 * is filled in one of two ways. UpdateValuesWithComponent fills it from an EntityUpgrade and
 * judges affordability by funds against the upgrade's deploy cost. UpdateValues fills it from a
 * BaseSuperPowerAction and takes affordability from the action's own point and validity checks.
 * isUsed and isEnemyTurn freeze the funds check so their visuals stay. Confirmation is a two-step
 * state: SetToConfirm shows the confirm panel, and StopConfirm hides it; both fill methods and
 * Deselect also run StopConfirm.
 */
using System;
using PathologicalGames;
using UnityEngine;

namespace RalveZa
{
    [RequireComponent(typeof(BasicButtonView))]
    public class HudSuperPowerActionButtonView : HudBaseActionButtonView
    {
        [Header("Super Powers Button")]
        public UITexture actionIcon;
        public UITexture actionIconDisabled;
        public BasePresentableView actionIconPresentable;
        public LocalizedLabel nameLabel;
        public BasePresentableView confirmPresentable;
        public LocalizedLabel costLabel;
        public UIWidget insufficientFundsVisualContainer;
        public GameObject infoPanel;
        public GameObject confirmPanel;
        public GameObject usedPanel;
        public LocalizedLabel infoNameLabel;
        public LocalizedLabel infoDescriptionLabel;
        public TriggerIDComponent triggerIdComponent;
        public UIWidget colorizedBg;
        public string superPowerId;
        /// <summary>
        /// Written only by UpdateCostAvailability, so it reflects the last funds check;
        /// UpdateValues does not set it.
        /// </summary>
        public bool canAfford;
        /// <summary>
        /// IsConfirming returns this same value.
        /// </summary>
        public bool isConfirming;
        public GameObject powerIcon;
        public GameObject fundsIcon;
        public UIWidget bgColorWidget;
        public BoxCollider toolTipCollider;

        /// <summary>
        /// Set by UpdateValues. ShowInfoPanel casts it to BaseSuperPowerAction, so that fill path
        /// must have run first.
        /// </summary>
        public IMatchAction associatedAction { get; private set; }
        /// <summary>
        /// Set by UpdateValuesWithComponent; UpdateCostAvailability reads its deployCost.
        /// </summary>
        public EntityUpgrade associatedUpgrade { get; private set; }

        private BasicButtonView _baseButton;
        public BasicButtonView baseButton 
        {
            get 
            {
                if (_baseButton == null)
                {
                    _baseButton = GetComponent<BasicButtonView>();
                }
                return _baseButton;
            }
        }

        private bool isUsed;
        private bool isEnemyTurn;

        private Vector3 initialContentPosition;
        public float lowerAmountWhenUsed = 40;
        
        private void Start()
        {
            initialContentPosition = contentContainer.transform.localPosition;
        }

        public override void Deselect()
        {
            base.Deselect();
            // Deselecting also drops any pending confirmation.
            StopConfirm();
        }

        public void UpdateValuesWithComponent(EntityUpgrade upgrade, int currentFunds, Color bgColor, IBundledTexturesLibrary bundledTexturesLibrary) 
        {
            if (upgrade == null)
            {
                Logger.Error("Trying to init icon with null entity upgrade info!");
            }
            associatedUpgrade = upgrade;

            // The icon is assigned when the load callback fires, which may be after this method
            // returns.
            bundledTexturesLibrary.LoadGenericTexture(
                upgrade.iconId,
                delegate(Texture2D texture)
                {
                    actionIcon.mainTexture = texture;
                    actionIconDisabled.mainTexture = texture;
                    actionIconPresentable.PresentView(false);
                }
            );
            
            costLabel.SetLabel(upgrade.deployCost.ToString());
            triggerIdComponent.UnRegister();
            // The trigger ID comes from the lowercased product name; for example, a product named
            // X gives super_power_button_x.
            triggerIdComponent.Init("super_power_button_" + upgrade.product.name.ToLower(), null, true);
            UpdateCostAvailability(currentFunds);
            StopConfirm();
        }

        public void ForceEnemyTurnState(bool enemyTurn)
        {
            isEnemyTurn = enemyTurn;
        }

        public void UpdateCostAvailability(int currentFunds) 
        {
            if (isUsed || isEnemyTurn)
            {
                return;
            }
            
            // Example: funds of 150 against a deploy cost of 200 leave canAfford false, hide the
            // icon and disable the button.
            var isCurrentlyUnAffordable = currentFunds < associatedUpgrade.deployCost;
            actionIcon.gameObject.SetActive(!isCurrentlyUnAffordable);
            insufficientFundsVisualContainer.gameObject.SetActive(isCurrentlyUnAffordable);
            canAfford = !isCurrentlyUnAffordable;
            baseButton.SetButtonEnabled(!isCurrentlyUnAffordable);
        }


        public void UpdateValues(BaseSuperPowerAction action, IBundledTexturesLibrary bundledTexturesLibrary) 
        {
            // Exactly one of the funds and power icons is shown, depending on whether super powers
            // cost funds.
            fundsIcon.SetActive(GameProperties.superpowerUseFunds);
            powerIcon.SetActive(!GameProperties.superpowerUseFunds);
            
            associatedAction = action;
            // The cast throws if the action's component is not a BaseSuperPowerComponentModel.
            var powerComponent = (BaseSuperPowerComponentModel) action.associatedComponent;

            confirmPresentable.HideView(false);
            
            Deselect();

            nameLabel.SetLabel(action.actionText);
            actionIconPresentable.HideView(false);
            
            var textureLocation = powerComponent.icon_id;
            bundledTexturesLibrary.LoadGenericTexture(
                textureLocation,
                delegate(Texture2D texture)
                {
                    actionIcon.mainTexture = texture;
                    actionIconDisabled.mainTexture = texture;
                    actionIconPresentable.PresentView(false);
                }
            );
            // When points rather than funds are used, the stored cost is divided by 100 for
            // display; with funds it is shown as stored.
            var cost = GameProperties.superpowerUseFunds ? powerComponent.costPoints : powerComponent.costPoints/100;

            costLabel.SetLabel(cost.ToString());

            // Here affordability comes from the action, not from funds: the button is greyed if
            // points are lacking or the action is not valid. The button's enabled state is left
            // unchanged.
            var isCurrentlyUnAffordable = !action.hasSufficientPoints || !action.isValid;
            actionIcon.gameObject.SetActive(!isCurrentlyUnAffordable);
            insufficientFundsVisualContainer.gameObject.SetActive(isCurrentlyUnAffordable);
            
            triggerIdComponent.UnRegister();
            Logger.Error(action.actionIdentifier.ToString().ToLower());
            triggerIdComponent.Init("super_power_button_" + action.actionIdentifier.ToString().ToLower(), null, true);

            infoNameLabel.SetLabel(powerComponent.name);
            infoDescriptionLabel.SetLabel(powerComponent.description);
            infoPanel.SetActive(false);
            confirmPanel.SetActive(false);
            baseButton.SetHighlightActive(false);

            GUIUtils.UpdateAnchorsInAllChildren(gameObject);
            base.UpdateValues();
        }

        public void ShowInfoPanel(bool active)
        {
            infoPanel.SetActive(active);
            // The confirm panel follows whether the action has enough points, whatever the value
            // of active.
            confirmPanel.SetActive(((BaseSuperPowerAction) associatedAction).hasSufficientPoints);
        }
        

        public void SetAsUsedUp(bool used)
        {
            // Returns at once when the card use limit is skipped, so the used state is never
            // recorded.
            if (GameProperties.skipCardUseLimit)
            {
                return;
            }

            isUsed = used;
            usedPanel.SetActive(used);
            baseButton.SetButtonEnabled(!used);
            
            actionIcon.gameObject.SetActive(!used);
            insufficientFundsVisualContainer.gameObject.SetActive(used);

            // Used powers sit lowerAmountWhenUsed below the position captured in Start, which is
            // 40 units by default.
            contentContainer.transform.localPosition = initialContentPosition + (used 
                ? new Vector3(0, -lowerAmountWhenUsed, 0) 
                : new Vector3(0, 0, 0));
        }

        public void SetEnemyTurnState(bool enemyTurn, int currentFunds)
        {
            isEnemyTurn = enemyTurn;
            
            if (enemyTurn)
            {
                baseButton.SetButtonEnabled(true);
            }
            toolTipCollider.enabled = !enemyTurn;
            
            if (!enemyTurn)
            {
                UpdateCostAvailability(currentFunds);
            }
            else
            {
                insufficientFundsVisualContainer.gameObject.SetActive(true);
                actionIcon.gameObject.SetActive(false);
            }

            // Moves the content down over 0.1 seconds during the enemy turn and back when the turn
            // ends.
            contentContainer.transform.localPositionTo(0.1f, initialContentPosition + (enemyTurn
                ? new Vector3(0, -lowerAmountWhenUsed, 0)
                : new Vector3(0, 0, 0)));
        }

        public bool IsConfirming()
        {
            return isConfirming;
        }

        /// <summary>
        /// Only sets the state and shows the panel; StopConfirm undoes both.
        /// </summary>
        public void SetToConfirm()
        {
            isConfirming = true;
            confirmPanel.SetActive(true);
            
        }

        public void StopConfirm()
        {
            isConfirming = false;
            confirmPanel.SetActive(false);
            
        }
        
    }
}
