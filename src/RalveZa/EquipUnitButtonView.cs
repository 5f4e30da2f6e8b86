/*
 * Carries the class and skin id for one equip button; by default a click both disables and hides
 * it.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    public class EquipUnitButtonView : View
    {
        public BasicButtonView button;
        public bool hideOnClick = true;
        public bool disableOnClick = true;

        public string unitClass {get; private set; }
        public string unitSkinId { get; private set; }

        /// <summary>
        /// Must run before a click, since the mediator dispatches the unitSkinId set here.
        /// </summary>
        public void Init(string unitClass, string unitSkinId)
        {
            this.unitClass = unitClass;
            this.unitSkinId = unitSkinId;
        }
    }
}
