namespace RalveZa
{
	/// <summary>
	/// The two ends of a state change, handed to the enter and exit handlers. fromState is null on
	/// the first change of a machine.
	/// </summary>
	public class StateTransitionData
	{
		public StateTransitionData(IState fromState, IState toState)
		{
			this.fromState = fromState;
			this.toState = toState;
		}

		public IState fromState { get; private set; }
		public IState toState { get; private set; }
	}
}
