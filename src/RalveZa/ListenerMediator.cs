/*
 * A StrangeIoC mediator collects listener entries, each pairing a signal with a callback and
 * naming the lifecycle events that hook and unhook it. The mediator's own register and remove
 * calls drive these entries, along with Unity's enable and disable calls. Subclasses add entries
 * in RegisterListeners, which OnRegister calls before its first registration pass. Both OnRegister
 * and OnEnable finish by dispatching readyForConfigSignal.
 */
using System;
using UnityEngine;
using strange.extensions.signal.impl;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class ListenerMediator : Mediator
	{
		protected Signal readyForConfigSignal = new Signal();
		public System.Collections.Generic.List<BaseListener> listeners = new System.Collections.Generic.List<BaseListener>();
		public ListenerMediator ()
		{
		}

		public override void OnRegister()
		{
			base.OnRegister ();
			RegisterListeners ();
			// ON_REGISTER entries are hooked unconditionally. AUTO entries are hooked only when
			// this component is enabled and its own game object flag is active, whatever its
			// parents' state.
			foreach(BaseListener listener in listeners)
				if (listener.activationEvent == ListenerMediationEvent.ON_REGISTER
					|| (listener.activationEvent == ListenerMediationEvent.AUTO
						&& enabled
						&& gameObject.activeSelf))
					listener.RegisterListener ();

			readyForConfigSignal.Dispatch ();
		}

		protected virtual void OnEnable()
		{
			// AUTO is ON_ENABLE: the listeners hooked while enabled, the default.
			foreach(BaseListener listener in listeners)
				if (listener.activationEvent == ListenerMediationEvent.AUTO)
					listener.RegisterListener ();

			readyForConfigSignal.Dispatch ();
		}

		protected virtual void OnDisable()
		{
			// Only entries whose deactivation event is ON_DISABLE are unhooked here. Others stay
			// hooked while the component is disabled, until OnRemove.
			foreach(BaseListener listener in listeners)
				if (listener.deactivationEvent == ListenerMediationEvent.ON_DISABLE)
					listener.RemoveListener ();
		}

		public override void OnRemove()
		{
			base.OnRemove ();
			// Removal here is unconditional, so entries that survived OnDisable are unhooked too.
			foreach(BaseListener listener in listeners)
				listener.RemoveListener ();
		}

		/// <summary>
		/// Overrides that add their own entries need to call this base as well, or the ready-signal
		/// entry is never added to the list.
		/// </summary>
		protected virtual void RegisterListeners()
		{
			// The ready signal is itself a listener, hooked while enabled like the default ones.
			RegisterListener (readyForConfigSignal, OnConfigReady, ListenerMediationEvent.ON_ENABLE, ListenerMediationEvent.ON_DISABLE);
		}

		protected virtual void OnConfigReady()
		{
			
		}

		/// <summary>
		/// Entries are appended with no duplicate check, so a listener added twice appears twice in
		/// the list and is visited twice on each pass.
		/// </summary>
		public void RegisterListener(Listener listener)
		{
			listeners.Add (listener);
		}

		/// <summary>
		/// The signal and callback are wrapped in a Listener whose events default to ON_ENABLE and
		/// ON_DISABLE. The generic overloads below do the same for signals with one to four
		/// arguments.
		/// </summary>
		public void RegisterListener(Signal signal, Action callback, ListenerMediationEvent onEnable = ListenerMediationEvent.ON_ENABLE, ListenerMediationEvent onDisable = ListenerMediationEvent.ON_DISABLE)
		{
			listeners.Add (new Listener (signal, callback, onEnable, onDisable));
		}

		public void RegisterListener<T>(Signal<T> signal, Action<T> callback, ListenerMediationEvent onEnable = ListenerMediationEvent.ON_ENABLE, ListenerMediationEvent onDisable = ListenerMediationEvent.ON_DISABLE)
		{
			listeners.Add (new Listener<T> (signal, callback, onEnable, onDisable));
		}

		public void RegisterListener<T,U>(Signal<T,U> signal, Action<T,U> callback, ListenerMediationEvent onEnable = ListenerMediationEvent.ON_ENABLE, ListenerMediationEvent onDisable = ListenerMediationEvent.ON_DISABLE)
		{
			listeners.Add (new Listener<T,U> (signal, callback, onEnable, onDisable));
		}

		public void RegisterListener<T,U,V>(Signal<T,U,V> signal, Action<T,U,V> callback, ListenerMediationEvent onEnable = ListenerMediationEvent.ON_ENABLE, ListenerMediationEvent onDisable = ListenerMediationEvent.ON_DISABLE)
		{
			listeners.Add (new Listener<T,U,V> (signal, callback, onEnable, onDisable));
		}

		public void RegisterListener<T,U,V,W>(Signal<T,U,V,W> signal, Action<T,U,V,W> callback, ListenerMediationEvent onEnable = ListenerMediationEvent.ON_ENABLE, ListenerMediationEvent onDisable = ListenerMediationEvent.ON_DISABLE)
		{
			listeners.Add (new Listener<T,U,V,W> (signal, callback, onEnable, onDisable));
		}
	}
}
