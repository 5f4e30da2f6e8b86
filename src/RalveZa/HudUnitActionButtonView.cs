/*
 * Fills a unit action button from an IMatchAction: its localized text, a sprite chosen from the
 * action identifier and a trigger ID. For unload actions it switches to the loaded unit's texture
 * instead of the sprite.
 */
using PathologicalGames;
using UnityEngine;

namespace RalveZa
{
    [RequireComponent(typeof(BasicButtonView))]
    public class HudUnitActionButtonView : HudBaseActionButtonView
    {
        [Header("Action Button")]
        public UISprite actionIcon;
        public UITexture actionTexture;
        public LocalizedLabel nameLabel;
        public BasePresentableView confirmPresentable;
        public TriggerIDComponent triggerIdComponent;

        public IMatchAction associatedAction { get; private set; }

        public void UpdateValues(IMatchAction action, IBundledTexturesLibrary bundledTexturesLibrary) 
        {
            associatedAction = action;
            
            confirmPresentable.HideView(false);
            
            Deselect();

            nameLabel.localizedText = action.actionText;
            // The button is pooled, so both icon kinds are reset on every fill before the unload
            // case may swap them.
            actionIcon.gameObject.SetActive(true);
            actionTexture.gameObject.SetActive(false);

            // The sprite name is icon_ plus the lowercased identifier. CANCEL would give
            // icon_cancel, but it is replaced below with icon_back.
            actionIcon.spriteName = "icon_" + action.actionIdentifier.ToString().ToLower();
            if (triggerIdComponent != null)
            {
                triggerIdComponent.Init("action_" + action.actionText, null, true);
            }

            // Special casing for unit specific/factory actions.
            if (action.actionIdentifier == MatchActionIdentifier.CANCEL)
            {
                actionIcon.spriteName = "icon_back";
            }
                    
            // If our action is a unit action, we may have additional information about the unit that is being loaded.
            var unitAction = action as BaseUnitAction;

            // Only unload actions use a texture, and the load callback sets it whenever the load
            // finishes.
            if (unitAction != null && action is UnloadUnitAction)
            {
                actionIcon.gameObject.SetActive(false);
                actionTexture.gameObject.SetActive(true);
                        
                var unloadAction = action as UnloadUnitAction;
                var unitTextureId = unloadAction.loadedUnit.GetVisualId();
                bundledTexturesLibrary.LoadUnitTexture(
                    unitTextureId,
                    delegate(Texture2D texture)
                    {
                        actionTexture.mainTexture = texture;
                    }
                );
            }
        }
    }
}
