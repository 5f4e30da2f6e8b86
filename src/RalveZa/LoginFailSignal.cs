/*
 * Strange signal that hands a LoginResponseVO to its listeners.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class LoginFailSignal : Signal<LoginResponseVO>
    {
    }
}
