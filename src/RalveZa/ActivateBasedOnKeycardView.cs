/*
 * Holds the keycard name and the objects that its mediator switches on or off.
 */
using strange.extensions.mediation.impl;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
    public class ActivateBasedOnKeycardView : View
    {
        public string keycardName;

        public List<GameObject> objectsToActivate;
    }
}
