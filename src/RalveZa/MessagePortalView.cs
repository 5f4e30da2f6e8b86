/*
 * Scene references for the message portal: two dismiss inputs, the news grid and the entry prefab.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
    public class MessagePortalView : View
    {
        public InputDetectable cancelInputDetectable;
        public InputDetectable bgInputDetectable;
        public UIGrid newItemGrid;
        public GameObject newsItemEntry;
    }
}
