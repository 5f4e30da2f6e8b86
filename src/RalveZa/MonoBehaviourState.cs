/*
 * A Unity component version of the plain state, so a state machine can hold scene objects as
 * states. It carries an id, typed shared data and the owning machine. It also keeps lists of enter
 * handlers, exit handlers and the ids it may be entered from. Subclasses override OnEnter, OnExit
 * and Update for behaviour. Ids given by type use the type's full name, which matches how the
 * machine keys states added by type.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace RalveZa
{
	public class MonoBehaviourState<TStateDataType> : MonoBehaviour, IState<TStateDataType>
	{
		protected string _id;
		protected List<Action<StateTransitionData>> _enterList;
		protected List<Action<StateTransitionData>> _exitList;
		protected List<string> _fromList;

		protected IStateMachine _stateMachine;
		protected TStateDataType _data;

		public MonoBehaviourState()
		{
			enterList = new List<Action<StateTransitionData>> ();
			exitList = new List<Action<StateTransitionData>> ();
			fromList = new List<string> ();
		}

		public MonoBehaviourState(string id) : this()
		{
			this.id = id;
		}

		public MonoBehaviourState(string id, TStateDataType data) : this()
		{
			this.id = id;
			this.data = data;
		}
		#region Properties
		public TStateDataType data { get { return _data; } set { _data = value; } }
		public string id  { get { return _id; } set { _id = value; } }
		public List<Action<StateTransitionData>> enterList  { get { return _enterList; } protected set { _enterList = value; } }
		public List<Action<StateTransitionData>> exitList  { get { return _exitList; } protected set { _exitList = value; } }
		public List<string> fromList  { get { return _fromList; } protected set { _fromList = value; } }
		public IStateMachine stateMachine  { get { return _stateMachine; } set { _stateMachine = value; } }
		#endregion
		#region Methods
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
			// typeof(T).ToString() yields the namespace-qualified name, for example RalveZa.Idle
			// for a class Idle in this namespace. That is the same key AddState<Idle> stores.
			var id = typeof(TState).ToString ();
			return AddFrom (id);
		}

		public virtual void OnEnter (StateTransitionData transitionData)
		{
			
		}

		public virtual void OnExit (StateTransitionData transitionData)
		{			
		}
	
		/// <summary>
		/// Unity calls a public Update on every enabled component each frame. Overrides therefore
		/// run every frame while this component is enabled, not only while the state is current.
		/// </summary>
		public virtual void Update ()
		{}

		public virtual void Destroy ()
		{
			// OnExit receives null here, so overrides must handle a null transition.
			OnExit (null);
			_enterList.Clear ();
			_exitList.Clear ();
			_fromList.Clear ();
			_stateMachine = null;
		}
		#endregion
		public override string ToString ()
		{
			// Unlike the plain state, the output omits the type name, for example [State:
			// id=Idle].
			return string.Format ("[State: id={0}]", id);
		}

		public bool Equals<TState>() where TState : IState
		{
			var id = typeof(TState).ToString ();
			return this.id == id;
		}
	}
}
