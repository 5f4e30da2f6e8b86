/*
 * Declares a StrangeIoC signal that passes one VisualNotificationInfo to its listeners.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class VisualNotificationSignal : Signal<VisualNotificationInfo> { }
}
