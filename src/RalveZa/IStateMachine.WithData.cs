/*
 * State machine that is itself a data-carrying state, adding states with a data value and clearing
 * them.
 */
namespace RalveZa
{
	public interface IStateMachine<TStateDataType> : IStateMachine, IState<TStateDataType>
	{
		IState<TStateDataType> AddState(string stateIdOrClass, TStateDataType stateData);

		TState AddState<TState>(TStateDataType stateData) where TState : IState<TStateDataType>;

		IState<TStateDataType> AddState(IState<TStateDataType> state, TStateDataType stateData);

		void Clear();
	}
}
