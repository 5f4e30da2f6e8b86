/*
 * Radio button tab for a building unit that holds its model and an icon loaded asynchronously from
 * the bundled texture library. presentable forwards to the base button's presentable view.
 */
using UnityEngine;

namespace RalveZa
{
    [RequireComponent(typeof(BasicButtonView))]
    public class UnitUpgradesBuildingTabView : BaseRadioButtonView
    {
        #region Components

        public UnitModel associatedBuilding { get; private set; }

        public BasePresentableView presentable
        {
            get
            {
                return this.baseButton.presentableView;
            }
        }
        
        public UITexture icon = null;
        
        #endregion
        
        
        #region Public API
        
        public void UpdateValues(UnitModel buildingModel, IBundledTexturesLibrary bundledTexturesLibrary)
        {
            this.associatedBuilding = buildingModel;
            
            // Each update starts deselected, and the icon stays hidden until its texture arrives,
            // so an earlier texture is never shown meanwhile.
            Deselect();
            
            icon.enabled = false;
            string unitTextureId = buildingModel.GetVisualId();
            bundledTexturesLibrary.LoadUnitTexture(unitTextureId, delegate(Texture2D texture){
                // The callback compares the visual id captured at request time with the model's
                // current one and drops the texture if they differ.
                if (unitTextureId != buildingModel.GetVisualId())
                    return;
                icon.mainTexture = texture;
                icon.enabled = true;
            });

        }

        #endregion
    }
}
