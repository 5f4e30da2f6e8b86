/*
 * The plain state used by the machine holds an id, the owning machine and three lists: enter
 * handlers, exit handlers and the ids of states it may be entered from. The Add methods return the
 * state itself so calls can chain, for example AddFrom("A").AddEnter(handler). The generic
 * subclass adds one typed data value and otherwise behaves the same.
 */
using System;
using System.Collections.Generic;

namespace RalveZa
{
	public class State<TStateDataType> : State, IState<TStateDataType>
	{
		public State()
		{}

		/// <summary>
		/// This constructor leaves id null, and AddState then assigns the type name when the state
		/// is added.
		/// </summary>
		public State(TStateDataType data)
		{
			this.data = data;
		}

		public State(string id, TStateDataType data) : base(id)
		{
			this.data = data;
		}
		protected TStateDataType _data;

		public TStateDataType data { get { return _data; } set { _data = value; } }
	}

	public class State : IState
	{
		protected string _id;
		protected List<Action<StateTransitionData>> _enterList;
		protected List<Action<StateTransitionData>> _exitList;
		protected List<string> _fromList;

		protected IStateMachine _stateMachine;

		public State()
		{
			enterList = new List<Action<StateTransitionData>> ();
			exitList = new List<Action<StateTransitionData>> ();
			fromList = new List<string> ();
		}

		public State(string id) : this()
		{
			this.id = id;
		}

		public string id  { get { return _id; } set { _id = value; } }
		public List<Action<StateTransitionData>> enterList  { get { return _enterList; } protected set { _enterList = value; } }
		public List<Action<StateTransitionData>> exitList  { get { return _exitList; } protected set { _exitList = value; } }
		public List<string> fromList  { get { return _fromList; } protected set { _fromList = value; } }
		public IStateMachine stateMachine  { get { return _stateMachine; } set { _stateMachine = value; } }

		public virtual void Destroy ()
		{
			// The exit hook runs with a null transition even when this state is not current. The
			// handler lists stay allocated but empty.
			OnExit (null);
			_enterList.Clear ();
			_exitList.Clear ();
			_fromList.Clear ();
			_stateMachine = null;
		}

		public bool Equals<TState>() where TState : IState
		{
			var id = typeof(TState).ToString ();
			return this.id == id;
		}

		public IState AddEnter (Action<StateTransitionData> enter)
		{
			enterList.Add (enter);
			return this;
		}

		public IState AddExit (Action<StateTransitionData> exit)
		{
			exitList.Add (exit);
			return this;
		}

		public IState AddFrom (string fromId)
		{
			fromList.Add (fromId);
			return this;
		}

		public IState AddFrom<TState> () where TState : IState
		{
			var id = typeof(TState).ToString ();
			return AddFrom (id);
		}

		public virtual void OnEnter (StateTransitionData transitionData)
		{
			
		}

		public virtual void OnExit (StateTransitionData transitionData)
		{			
		}

		public override string ToString ()
		{
			// A State with id Idle prints [RalveZa.State: id=Idle], and one with no id prints just
			// [RalveZa.State].
			if (id == null)
			{
				return "[" + base.ToString () + "]";
			}
			return string.Format ("[" + base.ToString () + ": id={0}]", id);
		}
	}
}
