/*
 * Fills one grid button from a unit model. UpdateValues records the unit for later lookup and
 * loads the unit's texture into the image. For a locked unit it grays the image and shows "?" as
 * the name. It toggles the locked and owned badges only when those sprites are assigned, then
 * re-registers a trigger id built from the unit class. The equipped badge is set separately
 * through SetEquipped.
 */
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Grid button for one unit, showing its image, name and locked, owned and equipped badges.
    /// </summary>
    [RequireComponent(typeof(BasicButtonView))]
    public class SensoUpgradesSensoButtonView : BaseRadioButtonView
    {
        #region Components

        public BasePresentableView presentable
        {
            get
            {
                return this.baseButton.presentableView;
            }
        }
        #endregion

        #region Senso button
        [Header("Senso Button")]

        public BundledImageView imageView = null;

        public LocalizedLabel nameLabel = null;

        public UISprite lockedSprite = null;

        public UISprite ownedSprite = null;

        public UISprite equippedSprite = null;

        /// <summary>
        /// Set only by UpdateValues. The collection mediator reads it when a button is selected, to
        /// find the unit whose skin it equips.
        /// </summary>
        public UnitModel associatedUnit { get; private set; }
        
        public TriggerIDComponent triggerIdComponent;

        #endregion
        #region Public API

        public void UpdateValues(UnitModel unit,bool isLocked,bool isOwned,IBundledTexturesLibrary bundledTexturesLibrary)
        {
            Deselect();
            
            this.associatedUnit = unit;

            // This label is overwritten below, where locked units show "?".
            this.nameLabel.SetLabel(unit.unitClass);

            string unitTextureId = unit.GetVisualId();
            this.imageView.libraryType = BundledTextureLibraryType.Unit;
            this.imageView.SetImage(unitTextureId, bundledTexturesLibrary);
            
            // White is set explicitly, so a reused button that showed a locked unit loses its gray
            // tint.
            this.imageView.image.color = isLocked ? Color.gray : Color.white;

            // lockedSprite and ownedSprite may be left unassigned, and the null checks then skip
            // their badges.
            if(this.lockedSprite != null)
            {
                this.lockedSprite.gameObject.SetActive(isLocked);
            }
            
            this.nameLabel.SetLabel(isLocked ? "?" : unit.unitClass);
            
            if(this.ownedSprite != null)
            {
                this.ownedSprite.gameObject.SetActive(isOwned);
            }
            
            // Unregisters first, because a reused button would otherwise keep its previous unit's
            // trigger id.
            triggerIdComponent.UnRegister();
            // The id is "senso_" followed by the unit class, so a class "Tank" gives "senso_Tank".
            triggerIdComponent.Init("senso_" + unit.unitClass, null, true);
        }

        public void SetEquipped(bool equipped)
        {
            this.equippedSprite.gameObject.SetActive (equipped);
        }
        

        #endregion
    }
}
