/*
 * A finite state machine keeps states in a table keyed by string id and changes between them as
 * each target's from list allows. Every completed or refused change is reported through one of two
 * signals. Start enters the initial state, ChangeState moves between states, Stop exits the
 * current one and Clear destroys them all. Every state is attached through InitState before it is
 * stored, and subclasses override that to change construction. The generic subclass adds one
 * shared data value that is given to each state added through its overloads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace RalveZa
{
	public class StateMachine<TStateDataType> : StateMachine, IStateMachine<TStateDataType>
	{
		protected TStateDataType _data;

		public StateMachine() {}

		public StateMachine(TStateDataType data)
		{
			this.data = data;
		}

		public StateMachine(string id, TStateDataType data) : base(id)
        {
			this.data = data;						
		}

		#region Properties

		public TStateDataType data 
		{ 
			get { return _data; } 
			set { _data = value; } 
		}

		#endregion

		#region Methods

		public IState<TStateDataType> AddState (string stateClassOrId, TStateDataType stateData)
		{
			// A namespace-qualified name of a class in this assembly resolves and is stored under
			// Type.ToString(). An unresolved name such as Idle becomes a plain data state with the
			// id Idle.
			Type stateClass = Type.GetType (stateClassOrId);
			IState<TStateDataType> state;

			if (stateClass == null)
			{
				state = new State<TStateDataType> () as IState<TStateDataType>;
				InitState (state);
				state.id = stateClassOrId;
			}
			else
			{
				state = CreateState (stateClass) as IState<TStateDataType>;
				state.id = stateClass.ToString ();
			}

			state.data = stateData;
			return AddBaseState (state) as IState<TStateDataType>;
		}

		public TState AddState<TState>(TStateDataType stateData) where TState : IState<TStateDataType>
		{
			Type type = typeof(TState);
			string id = type.ToString ();

			TState state = this.CreateState<TState>();
			state.id = id;
			state.data = stateData;
			return (TState)AddBaseState(state);
		}

		public IState<TStateDataType> AddState (IState<TStateDataType> state, TStateDataType stateData)
		{
			Type type = state.GetType();
			string id = type.ToString ();

			InitState (state);
			state.id = (state.id == null) ? id : state.id;
			state.data = stateData;
			return AddBaseState(state) as IState<TStateDataType>;
		}

		public override void Clear()
		{
			base.Clear ();
			// This runs after base.Clear, so the data is reset only after all states are stopped
			// and destroyed. Destroy also reaches this override through Clear.
			_data = default (TStateDataType);
		}
		#endregion
	}

	/// <summary>
	/// States keyed by id, where the id of a state added by type is the type's name. A state whose
	/// from list is empty can be entered from any state; otherwise only from the states listed.
	/// The machine is itself a state, so it can be nested in another machine.
	/// </summary>
	public class StateMachine : State, IStateMachine
	{
		/// <summary>
		/// For states added by type, or added without an id, the key is the type's
		/// namespace-qualified name.
		/// </summary>
		protected Dictionary<string, IState> _states = new Dictionary<string, IState>();
		protected string initialStateId;

		public StateMachine()
		{
			stateTransitionCompleteSignal = new StateTransitionCompleteSignal();
			stateTransitionDeniedSignal = new StateTransitionDeniedSignal();
		}

		public StateMachine(string id) : this()
		{
			this.id = id;
		}

		#region Properties

		/// <summary>
		/// Start sets this even when no initial state is found, and Stop clears it. ChangeState
		/// does not consult it.
		/// </summary>
		public bool isRunning { get; private set; }

		public IState currentState { get; protected set; }

		public string currentStateId
		{
			get { return currentState != null ? currentState.id : null; }
		}

		public Dictionary<string, IState> states
		{
			get { return _states; }
		}

		public StateTransitionCompleteSignal stateTransitionCompleteSignal { get; private set; }

		public StateTransitionDeniedSignal stateTransitionDeniedSignal { get; private set; }

		#endregion

		#region Methods

		/// <summary>
		/// A string naming a type adds a new instance of that type; any other string adds a plain
		/// state with that id.
		/// </summary>
		public IState AddState(string stateIdOrClass)
		{
			Type stateClass = Type.GetType(stateIdOrClass);
			IState state;

			if (stateClass == null)
			{
				state = new State();
				InitState(state);
				state.id = stateIdOrClass;
			}
			else
			{
				state = CreateState(stateClass);
				state.id = stateClass.ToString();
			}

			return AddBaseState(state);
		}

		public TState AddState<TState>() where TState : IState
		{
			TState state = CreateState<TState>();
			state.id = typeof(TState).ToString();
			return (TState)AddBaseState(state);
		}

		public IState AddState(IState state)
		{
			InitState(state);
			// An id already set on the passed state is kept, so two instances of one class can sit
			// under different ids.
			state.id = (state.id == null) ? state.GetType().ToString() : state.id;
			return AddBaseState(state);
		}

		public bool RemoveState(string stateId)
		{
			IState state;
			if (!_states.TryGetValue(stateId, out state))
			{
				return false;
			}

			// Removing the current state leaves the machine with no current state and sends no
			// transition signal. Destroy then calls only the state's OnExit with null, not its
			// exit handlers.
			if (state == currentState)
			{
				currentState = null;
			}
			state.Destroy();
			return _states.Remove(stateId);
		}

		public bool RemoveState<TState>() where TState : IState
		{
			return RemoveState(typeof(TState).ToString());
		}

		/// <summary>
		/// The id is not checked against the table here; a missing id is reported only when Start
		/// runs.
		/// </summary>
		public void SetInitialState(string stateId)
		{
			initialStateId = stateId;
		}

		public void SetInitialState<TState>() where TState : IState
		{
			SetInitialState(typeof(TState).ToString());
		}

		public IState GetState(string stateId)
		{
			IState state;
			_states.TryGetValue(stateId, out state);
			return state;
		}

		public TState GetState<TState>() where TState : IState
		{
			return (TState)GetState(typeof(TState).ToString());
		}

		public bool CanChangeStateTo(string stateId)
		{
			IState toState = GetState(stateId);
			if (toState == null)
			{
				return false;
			}

			// Take a target whose from list is [A]: with A current this gives true, and with B
			// current or no current state it gives false. An empty from list allows any change,
			// including from a state to itself.
			return toState.fromList.Count == 0 || (currentState != null && toState.fromList.Contains(currentState.id));
		}

		public bool CanChangeStateTo<TState>() where TState : IState
		{
			return CanChangeStateTo(typeof(TState).ToString());
		}

		/// <summary>
		/// A change the new state does not accept is reported through stateTransitionDeniedSignal
		/// and leaves the current state in place.
		/// </summary>
		public void ChangeState(string toStateId)
		{
			if (!CanChangeStateTo(toStateId))
			{
				LogWarning("State change from " + currentStateId + " to " + toStateId + " denied in " + this);
				// The target in the denied data is null when the id is unknown.
				stateTransitionDeniedSignal.Dispatch(new StateTransitionData(currentState, GetState(toStateId)));
				return;
			}

			Transition(GetState(toStateId));
		}

		public void ChangeState<TState>() where TState : IState
		{
			ChangeState(typeof(TState).ToString());
		}

		/// <summary>
		/// Enters the initial state, whatever its from list says.
		/// </summary>
		public void Start()
		{
			isRunning = true;
			// Calling Start while a state is current makes a transition out of it, so that state's
			// exit hooks run.
			IState initialState = initialStateId != null ? GetState(initialStateId) : null;
			if (initialState == null)
			{
				LogError("No initial state '" + initialStateId + "' in " + this);
				return;
			}

			Transition(initialState);
		}

		/// <summary>
		/// Leaves the current state; the states stay for a later Start.
		/// </summary>
		public void Stop()
		{
			if (currentState != null)
			{
				// The exit data has a null target, which exit handlers can use to tell a stop from
				// a change.
				StateTransitionData transitionData = new StateTransitionData(currentState, null);
				ExitState(currentState, transitionData);
				currentState = null;
			}
			isRunning = false;
		}

		/// <summary>
		/// Stops the machine and destroys all of its states.
		/// </summary>
		public virtual void Clear()
		{
			Stop();
			// The loop runs over a copy so that a Destroy which removes states through the machine
			// does not break it.
			foreach (IState state in new List<IState>(_states.Values))
			{
				state.Destroy();
			}
			_states.Clear();
			initialStateId = null;
		}

		public override void Destroy()
		{
			// Clear runs first so every state is exited and destroyed. The machine's own exit hook
			// then runs through State.Destroy with a null transition.
			Clear();
			base.Destroy();
		}

		protected virtual TState CreateState<TState>() where TState : IState
		{
			TState state = Activator.CreateInstance<TState>();
			InitState(state);
			return state;
		}

		protected virtual IState CreateState(Type stateType)
		{
			IState state = (IState)Activator.CreateInstance(stateType);
			InitState(state);
			return state;
		}

		protected virtual void InitState(IState state)
		{
			state.stateMachine = this;
		}

		protected IState AddBaseState(IState state)
		{
			if (_states.ContainsKey(state.id))
			{
				// The earlier state is dropped without Destroy being called. If it was current,
				// currentState still points to it even though it is no longer in the table.
				LogWarning("State '" + state.id + "' replaced in " + this);
			}
			_states[state.id] = state;
			return state;
		}

		/// <summary>
		/// The new state is current before its enter handlers run, so a handler may change state
		/// again.
		/// </summary>
		private void Transition(IState toState)
		{
			// The data is built before anything changes, so its from value is the old state for
			// both exit and enter hooks.
			StateTransitionData transitionData = new StateTransitionData(currentState, toState);
			Log("State change from " + currentStateId + " to " + toState.id + " in " + this);

			if (currentState != null)
			{
				ExitState(currentState, transitionData);
			}

			currentState = toState;
			toState.OnEnter(transitionData);
			// Handlers run over a copy, so a handler may add or remove handlers without breaking
			// the loop.
			foreach (Action<StateTransitionData> enter in new List<Action<StateTransitionData>>(toState.enterList))
			{
				enter(transitionData);
			}

			// If an enter handler changed state, that nested change has already dispatched its own
			// complete signal. Listeners therefore hear the later change first.
			stateTransitionCompleteSignal.Dispatch(transitionData);
		}

		private static void ExitState(IState state, StateTransitionData transitionData)
		{
			state.OnExit(transitionData);
			foreach (Action<StateTransitionData> exit in new List<Action<StateTransitionData>>(state.exitList))
			{
				exit(transitionData);
			}
		}

		#endregion

		#region Logging

		/// <summary>
		/// All logging goes through these virtual hooks to BattleCoreLogger. The overloads that
		/// take a Unity context drop it, so subclasses can redirect or silence logs by overriding
		/// them.
		/// </summary>
		protected virtual void Log(object message)
		{
			BattleCoreLogger.Log(message);
		}

		protected virtual void Log(object message, UnityEngine.Object context)
		{
			Log(message);
		}

		protected virtual void LogError(object message)
		{
			BattleCoreLogger.Error(message);
		}

		protected virtual void LogError(object message, UnityEngine.Object context)
		{
			LogError(message);
		}

		protected virtual void LogException(Exception exception)
		{
			BattleCoreLogger.Error(exception);
		}

		protected virtual void LogException(Exception exception, UnityEngine.Object context)
		{
			LogException(exception);
		}

		protected virtual void LogWarning(object message)
		{
			BattleCoreLogger.Warn(message);
		}

		protected virtual void LogWarning(object message, UnityEngine.Object context)
		{
			LogWarning(message);
		}

		#endregion
	}
}
