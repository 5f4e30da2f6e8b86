/*
 * State for an IStateMachine, keyed by a string id, with lists of enter and exit callbacks taking
 * StateTransitionData and a list of from-state ids.
 */
using System;
using System.Collections.Generic;

namespace RalveZa
{
	public interface IState
    {
        string id { get; set; }

        List<Action<StateTransitionData>> enterList { get; }

        List<Action<StateTransitionData>> exitList { get; }

        List<string> fromList { get; }

        IStateMachine stateMachine { get; set; }

        void Destroy();

        bool Equals<TState>() where TState : IState;

        /// <summary>
        /// The Add methods return IState, so calls can be chained.
        /// </summary>
        IState AddEnter(Action<StateTransitionData> enter);

        IState AddExit(Action<StateTransitionData> exit);

        IState AddFrom(string fromId);

        IState AddFrom<TState>() where TState : IState;

        void OnEnter(StateTransitionData transitionData);

        void OnExit(StateTransitionData transitionData);
    }
}
