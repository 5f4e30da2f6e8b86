/*
 * Declares a signal whose dispatches carry one UINavigationInfo value to listeners.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class DeepLinkSignal : Signal<UINavigationInfo>
    {
    }
}
