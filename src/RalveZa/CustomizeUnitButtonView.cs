/*
 * Holds the button, the click flags and the unit that CustomizeUnitButtonMediator wraps in an
 * EntityUpgrade; Init has to run before a click so that unit is set.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    public class CustomizeUnitButtonView : View
    {
        public BasicButtonView button;
        public bool hideOnClick = false;
        public bool disableOnClick = false;
        public UnitModel unit { get; private set; }

        public void Init(UnitModel unit)
        {
            this.unit = unit;
        }
    }
}
