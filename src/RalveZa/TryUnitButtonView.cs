/*
 * Holds the unit a try button stands for; Init must run before a click so TryUnitButtonMediator
 * has a unit to dispatch.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using ZeroFormatter;

namespace RalveZa
{
    public class TryUnitButtonView : View
    {
        #region Components
        public BasicButtonView button = null;
        #endregion

        #region Public properties

        public UnitModel unit { get; private set; }

        #endregion

        #region Public API

        public void Init(UnitModel unit)
        {
            this.unit = unit;
        }

        #endregion
    }
}
