/*
 * Shows one deployable unit in the factory grid: its icon, name, deploy cost and whether it can be
 * deployed now. UpdateValues fills the button from a UnitModel and loads the icon asynchronously.
 * UpdateCostAvailability then switches between the normal icon and an insufficient-funds look.
 * Three flags, set by SetBlocked, SetUsed and the enemy-turn methods, each freeze that
 * affordability check so their own visuals are not overwritten. SetUsed and SetEnemyTurnState also
 * lower the content by lowerAmountWhenUsed, relative to the position captured in Start.
 */
using PathologicalGames;
using UnityEngine;
namespace RalveZa
{
    [RequireComponent(typeof(BasicButtonView))]
    public class HudFactoryActionButtonView : HudBaseActionButtonView
    {
        [Header("Deploy Button")]
        public UITexture unitIcon;
        public UITexture unitIconUnavailable;
        public BasePresentableView unitIconPresentable;
        public UISprite cannotActThisTurnSprite;
        public LocalizedLabel nameLabel;
        public LocalizedLabel costLabel;
        public UIWidget insufficientFundsVisualContainer;
        public TriggerIDComponent triggerIdComponent;
        public UIWidget bgColorWidget;
        public GameObject cardUsedIndicator;
        public BoxCollider toolTipCollider;

        public UnitModel associatedUnit { get; private set; }

        private BasicButtonView _baseButton;
        /// <summary>
        /// Looked up with GetComponent on first use and then cached; RequireComponent keeps one on
        /// the object.
        /// </summary>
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

        private bool isBlocked;
        private bool isUsed;
        private bool isEnemyTurn;

        private Vector3 initialContentPosition;
        public float lowerAmountWhenUsed = 40;
        
        private void Start()
        {
            initialContentPosition = contentContainer.transform.localPosition;
        }

 
        public void UpdateValues(UnitModel unit, int playerFunds, Color bgColor, IBundledTexturesLibrary bundledTexturesLibrary) 
        {
            Deselect();

            associatedUnit = unit;
            unitIconPresentable.HideView(false);
            
            var unitTextureId = unit.GetVisualId();
            
            bundledTexturesLibrary.LoadUnitTexture(
                unitTextureId,
                delegate(Texture2D texture)
                {
                    // The button is pooled and can be refilled before the load completes. A
                    // texture for a unit other than the current one is dropped.
                    if (unitTextureId != associatedUnit.GetVisualId())
                    {
                        return;
                    }
                    
                    unitIcon.mainTexture = texture;
                    unitIconUnavailable.mainTexture = texture;
                    unitIconPresentable.PresentView(false);
                }
            );

            var attackComponents = unit.GetAttackComponents();
            cannotActThisTurnSprite.gameObject.SetActive(false);
            // Only the first attack component is checked; when there is none, the sprite stays
            // hidden.
            if (attackComponents.Count > 0)
            {
                cannotActThisTurnSprite.gameObject.SetActive(!attackComponents[0].canMoveAndAct);
            }
            nameLabel.SetLabel(unit.unitClass);
            costLabel.SetLabel(unit.deployCost.ToString());
            triggerIdComponent.UnRegister();
            // UnRegister runs first so the reused button does not stay registered under a previous
            // unit's trigger ID.
            triggerIdComponent.Init("deploy_" + unit.unitClass, null, true);
            UpdateCostAvailability(playerFunds);
            GUIUtils.UpdateAnchorsInAllChildren(gameObject);
            base.UpdateValues();
        }

        public void ForceEnemyTurnState(bool enemyTurn)
        {
            // Sets only the flag, leaving the visuals and the button's enabled state as they are.
            isEnemyTurn = enemyTurn;
        }

        public void UpdateCostAvailability(int currentFunds) 
        {
            if (isBlocked || isUsed || isEnemyTurn)
            {
                return;
            }

            // Example: funds of 300 against a deploy cost of 400 count as unaffordable, which
            // hides the icon, shows the insufficient-funds container and disables the button. At
            // 400 funds the button is enabled.
            var isCurrentlyUnAffordable = currentFunds < associatedUnit.deployCost;
            unitIcon.gameObject.SetActive(!isCurrentlyUnAffordable);
            insufficientFundsVisualContainer.gameObject.SetActive(isCurrentlyUnAffordable);
            baseButton.SetButtonEnabled(!isCurrentlyUnAffordable);
        }

        public void SetBlocked(bool blocked)
        {
            isBlocked = blocked;
            // Clearing the block only resets the flag; the visuals change again on the next
            // UpdateCostAvailability call.
            if (isBlocked)
            {
                unitIcon.gameObject.SetActive(false);
                insufficientFundsVisualContainer.gameObject.SetActive(true);
            }
        }

        public void SetUsed(bool used)
        {
            // When the card use limit is skipped, the used state is never recorded or shown.
            if (GameProperties.skipCardUseLimit)
            {
                return;
            }

            isUsed = used;
            cardUsedIndicator.SetActive(used);
            baseButton.SetButtonEnabled(!used);
            
            unitIcon.gameObject.SetActive(!used);
            insufficientFundsVisualContainer.gameObject.SetActive(used);

            // With the default of 40, a used card's content sits 40 units below its starting
            // position; marking it unused restores that position.
            contentContainer.transform.localPosition = initialContentPosition + (used 
                                                           ? new Vector3(0, -lowerAmountWhenUsed, 0) 
                                                           : new Vector3(0, 0, 0));
        }

        public void SetEnemyTurnState(bool enemyTurn, int currentFunds)
        {
            isEnemyTurn = enemyTurn;

            if (enemyTurn)
            {
                // During the enemy turn the button stays enabled while its tooltip collider is off
                // and the greyed look is shown.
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
                unitIcon.gameObject.SetActive(false);
            }
            
            // Unlike SetUsed, this moves the content with a 0.1 second tween instead of jumping.
            contentContainer.transform.localPositionTo(0.1f, initialContentPosition + (enemyTurn
                                                           ? new Vector3(0, -lowerAmountWhenUsed, 0)
                                                           : new Vector3(0, 0, 0)));
        }

    }
}
