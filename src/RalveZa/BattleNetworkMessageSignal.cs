using System;

using strange.extensions.signal.impl;
using Newtonsoft.Json;

namespace RalveZa{

	/// <summary>
	/// Battle network messages signals.
	/// Parameter #1 indicates the Battle Network Message.
	/// Parameter #2 allows for callbacks from the receiver.
	/// </summary>
	public class BattleNetworkMessageSignal : Signal<BattleNetworkMessage, Action> { }

}
