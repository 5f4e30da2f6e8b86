/*
 * Holds references linking a loadout slot's base button, its collection button and its collection
 * type, all assigned in the inspector.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
    public class UnitCollectionButtonLoadoutView : View
    {

        public BasicButtonView baseButton;
        public UnitCollectionButtonView collectionButton;
        public UnitCollectionType collectionType;
    }
}
