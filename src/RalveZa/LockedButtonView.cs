/*
 * Holds the unlock animator and lock widget references for a locked button.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    public class LockedButtonView : View
    {
        public AnimationDetectable unlockAnimator;
        public UIWidget lockWidget;
    }
}
