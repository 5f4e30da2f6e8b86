/*
 * Touch gesture events are declared as signals for drag, long tap, pinch and swipe, and each
 * carries a GestureDetectable and a Gesture. Drag, long tap and swipe each have start and end
 * variants. Pinch has in, out and end signals instead.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
	public class GestureDragSignal : Signal<GestureDetectable, Gesture>
	{
	}

	public class GestureDragStartedSignal : Signal<GestureDetectable, Gesture>
	{
	}


	public class GestureDragEndedSignal : Signal<GestureDetectable, Gesture>
	{
	}


	public class GestureLongTapSignal : Signal<GestureDetectable, Gesture>
	{
	}


	public class GestureLongTapStartedSignal : Signal<GestureDetectable, Gesture>
	{
	}

	public class GestureLongTapEndedSignal : Signal<GestureDetectable, Gesture>
	{
	}

	public class GesturePinchEndSignal : Signal<GestureDetectable, Gesture>
	{
	}

	public class GesturePinchInSignal : Signal<GestureDetectable, Gesture>
	{
	}

	public class GesturePinchOutSignal : Signal<GestureDetectable, Gesture>
	{
	}
		
    public class GestureSwipeSignal : Signal<GestureDetectable,Gesture>
    {
    }

    public class GestureSwipeStartedSignal : Signal<GestureDetectable, Gesture>
    {
    }

    public class GestureSwipeEndedSignal : Signal<GestureDetectable, Gesture>
    {
    }
}
