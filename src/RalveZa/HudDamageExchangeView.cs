/*
 * Opens and closes the damage exchange panel through its presentable. While the open or close
 * animation runs, the anchors of widgetsToUpdateDuringAnim update every frame so they follow the
 * moving panel. Once the animation callback fires, they go back to updating on enable. Opening
 * activates the attacker row and closing deactivates it.
 */
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    public class HudDamageExchangeView : View
    {
        public BasePresentableView presentable;

        // attacker
        public HudDamageExchangeUnitInfoView attackerInfoView;

        // defender
        public HudDamageExchangeUnitInfoView defenderInfoView;
        
        public List<UIWidget> widgetsToUpdateDuringAnim; 

        /// <summary>
        /// Reports the presentable's visibility rather than tracking a state of its own.
        /// </summary>
        public bool isOpen
        {
            get
            {
                return presentable.isVisible;
            }
        }
        
        public void Open(bool animated = true)
        {
            attackerInfoView.gameObject.SetActive(true);
            SetAnchorsUpdateMode(UIRect.AnchorUpdate.OnUpdate);
            presentable.PresentView(animated, (bool animWasCompleted) =>
            {
                SetAnchorsUpdateMode(UIRect.AnchorUpdate.OnEnable);
            });
        }

        public void Close(bool animated = true)
        {
            attackerInfoView.gameObject.SetActive(false);
            SetAnchorsUpdateMode(UIRect.AnchorUpdate.OnUpdate);
            presentable.HideView(animated, (bool animWasCompleted) =>
            {
                SetAnchorsUpdateMode(UIRect.AnchorUpdate.OnEnable);
            });
        }

        private void SetAnchorsUpdateMode(UIRect.AnchorUpdate anchorUpdate)
        {
            foreach (UIWidget w in widgetsToUpdateDuringAnim)
            {
                GUIUtils.SetAnchorsUpdateMode(w.gameObject, anchorUpdate);
            }
        }
    }
}
