/*
 * A signal that passes a NotificationType and a list of strings to its listeners.
 */
using strange.extensions.signal.impl;
using System.Collections.Generic;

namespace RalveZa
{
	public class NotificationServiceSignal : Signal<NotificationType, List<string>>
	{
	}
}
