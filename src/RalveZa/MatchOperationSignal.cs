using strange.extensions.signal.impl;

namespace RalveZa
{
	/// <summary>
	/// Used to notify the match object of a match that has been created.
	/// </summary>
	public class MatchOperationSignal : Signal<OperationType, MatchVO> { }
}
