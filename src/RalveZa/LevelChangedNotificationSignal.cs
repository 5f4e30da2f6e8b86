/*
 * A StrangeIoC signal whose listeners receive a list of ItemVO entries.
 */
using strange.extensions.signal.impl;
using System.Collections.Generic;

namespace RalveZa
{
	public class LevelChangedNotificationSignal : Signal<List<ItemVO>>
	{

	}
}
