/*
 * Strange signal that carries a bool and a LoginResponseVO to its listeners.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace RalveZa
{
    public class AssociateLoginCompleteSignal : Signal<bool, LoginResponseVO> { }
}
