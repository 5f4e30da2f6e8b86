/*
 * Holds the exit button and a destination view id.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
    public class ExitMatchButtonView : View
    {
        public BasicButtonView button;
        public ViewId destinationView;
    }
}
