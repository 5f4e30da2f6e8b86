/*
 * Holds the recruit-button state that RecruitUnitButtonMediator reads: the skin id to recruit,
 * which of two prices applies, and flags for disabling, hiding or silencing clicks.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    public class RecruitUnitButtonView : View
    {
        public BasicButtonView button;
        public BasicButtonWithCost buttonWithCost;
        public bool usesSecondPrice;
        public bool hideOnClick = true;
        public bool disableOnClick = true;
        public bool sendRecruitSignal = true;

        public string unitClass {get; private set; }
        public string unitSkinId { get; private set; }

        /// <summary>
        /// usesSecondPrice defaults to false, so calling Init without it overwrites any value set
        /// in the inspector.
        /// </summary>
        public void Init(string unitClass, string unitSkinId, bool usesSecondPrice = false)
        {
            this.unitClass = unitClass;
            this.unitSkinId = unitSkinId;
            this.usesSecondPrice = usesSecondPrice;
        }
    }
}
