using UnityEngine;
using System;

namespace RalveZa
{
	/// <summary>
	/// A state machine whose states all share one data type.
	/// </summary>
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
			// A string that names no type becomes a plain state with that string as its id.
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
				// The state is null if the type does not implement IState of this data type, and
				// the next line then throws.
				state = CreateState (stateClass) as IState<TStateDataType>;
				// An id given as a type name is replaced by the full type name.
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
			// A preset id is kept; otherwise the full type name is used.
			state.id = (state.id == null) ? id : state.id;
			state.data = stateData;
			return AddBaseState(state) as IState<TStateDataType>;
		}

		public override void Clear()
		{
			base.Clear ();
			// The data is reset only after the base Clear has run.
			_data = default (TStateDataType);
		}
		#endregion
	}
}
