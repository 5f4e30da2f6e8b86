/*
 * Strange IoC context for the game: swaps the command binder for a signal-driven singleton, hands
 * its bindings to MainContextBinder and dispatches StartSignal once launch is done.
 */
using UnityEngine;
using RalveZa;
using strange.extensions.context.impl;
using strange.extensions.command.api;
using strange.extensions.command.impl;

namespace RalveZa
{
	public class MainContext : MVCSContext
	{
		private MainContextBinder binder;

		public MainContext ()
			:base()
		{}

		public MainContext (MonoBehaviour view, bool autoStartup)
			:base(view, autoStartup)
		{

		}

		public override void Launch ()
		{
			base.Launch ();

			StartSignal startSignal = injectionBinder.GetInstance<StartSignal> ();
			startSignal.Dispatch ();
		}

		protected override void addCoreComponents() {
			base.addCoreComponents();
			// Unbinding first lets the signal binder take over the interface.
			injectionBinder.Unbind<ICommandBinder>();
			injectionBinder.Bind<ICommandBinder>().To<SignalCommandBinder>().ToSingleton();
		}

		protected override void mapBindings ()
		{
			binder = new MainContextBinder(this);
			binder.Bind();
		}

		public override void OnRemove ()
		{
			base.OnRemove ();
			binder.OnRemove();
		}


	}
}
