/*
 * Declares a StrangeIoC signal with no payload; dispatching it only calls its listeners.
 */
using strange.extensions.signal.impl;

namespace RalveZa {
	public class GoFromLoadingSignal : Signal{
		public GoFromLoadingSignal(){
		}
	}
}
