/*
 * Two state machines, one with shared data and one without, build their states through a
 * StrangeIoC injection binder when it has a binding for the state type. Otherwise they fall back
 * to plain construction. Either way, every new or added state gets its dependencies injected and
 * its machine set before use. The binder arrives by named injection, so the machine must itself be
 * injected before any state is created.
 */
using System;
using strange.extensions.injector.api;

namespace RalveZa
{

	public class InjectedStateMachine<TStateDataType> : StateMachine<TStateDataType>
	{
		[Inject(StateMachineInjection.INJECTION_BINDER)]
		public ICrossContextInjectionBinder injectionBinder { get; set; }

		public InjectedStateMachine() { }

		public InjectedStateMachine(string id, TStateDataType data) : base(id, data)
        {
            
        }

		protected override TState CreateState<TState>()
		{
			if (injectionBinder.GetBinding<TState> () == null)
			{
				return base.CreateState<TState> ();
			}

			// Instances made by the binder go to base.InitState, which skips the override's extra
			// Inject call. Unbound types reach the override through base.CreateState instead.
			var state = injectionBinder.GetInstance<TState> ();
			base.InitState (state);
			return state;
		}

		protected override IState CreateState (Type stateType)
		{
			if (injectionBinder.GetBinding (stateType) == null)
			{
				return base.CreateState (stateType);
			}

			var state = (IState)injectionBinder.GetInstance (stateType);
			base.InitState (state);
			return state;
		}
        
		protected override void InitState (IState state)
		{
			// This also runs for ready-made states passed to AddState, so those get injected too.
			injectionBinder.injector.Inject (state);
			base.InitState (state);
		}
	}

	public class InjectedStateMachine : StateMachine
	{
		[Inject(StateMachineInjection.INJECTION_BINDER)]
		public ICrossContextInjectionBinder injectionBinder { get; set; }

		public InjectedStateMachine() { }

		public InjectedStateMachine(string id) : base(id)
        {
            
        }

		protected override TState CreateState<TState>()
		{
			if (injectionBinder.GetBinding<TState> () == null)
			{
				return base.CreateState<TState> ();
			}

			var state = injectionBinder.GetInstance<TState> ();
			base.InitState (state);
			return state;
		}

		protected override IState CreateState (Type stateType)
		{
			if (injectionBinder.GetBinding (stateType) == null)
			{
				return base.CreateState (stateType);
			}

			var state = (IState)injectionBinder.GetInstance (stateType);
			base.InitState (state);
			return state;
		}
        
		protected override void InitState (IState state)
		{
			// The non-generic machine mirrors the generic one: states are injected first, then
			// attached to this machine.
			injectionBinder.injector.Inject (state);
			base.InitState (state);
		}
	}
}
