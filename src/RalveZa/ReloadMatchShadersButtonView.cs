/*
 * Holds the input detectable whose click signal the reload shaders mediator listens to.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
namespace RalveZa
{
    public class ReloadMatchShadersButtonView : View
    {
        public InputDetectable inputDetectable;
    }
}
