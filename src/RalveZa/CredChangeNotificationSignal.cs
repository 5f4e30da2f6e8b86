/*
 * A StrangeIoC signal with no payload; listeners learn only that it fired.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace RalveZa
{
	public class CredChangeNotificationSignal : Signal
	{
	}
}
