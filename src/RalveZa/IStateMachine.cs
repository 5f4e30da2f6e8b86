/*
 * State machine that is itself an IState: states are registered by id, type or instance into a
 * string-keyed map, one is set as initial, Start and Stop run it, ChangeState moves between
 * states, and signals report completed or denied transitions.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public interface IStateMachine : IState
    {
        bool isRunning { get; }

        IState currentState { get; }

        string currentStateId { get; }

        Dictionary<string, IState> states { get; }

        StateTransitionCompleteSignal stateTransitionCompleteSignal { get; }

        StateTransitionDeniedSignal stateTransitionDeniedSignal { get; }

        IState AddState(string stateIdOrClass);

        TState AddState<TState>() where TState : IState;

        IState AddState(IState state);

        bool RemoveState(string stateId);

        bool RemoveState<TState>() where TState : IState;

        void SetInitialState(string stateId);

        void SetInitialState<TState>() where TState : IState;

        IState GetState(string stateId);

        TState GetState<TState>() where TState : IState;

        /// <summary>
        /// CanChangeStateTo lets a caller test a move before calling ChangeState.
        /// </summary>
        bool CanChangeStateTo(string stateId);

        bool CanChangeStateTo<TState>() where TState : IState;

        void ChangeState(string toStateId);

        void ChangeState<TState>() where TState : IState;

        void Start();

        void Stop();
    }

    public enum StateMachineInjection
    {
        INJECTION_BINDER
    }
}
