/*
 * Five BaseListener variants bind a strange Signal with zero to four parameters to an Action of
 * the same arity. RegisterListener attaches the action and RemoveListener detaches it through the
 * overridden callbacks, with BaseListener keeping either one from repeating. A null signal is only
 * logged in the constructor; it is still stored.
 */
using System;
using strange.extensions.signal.impl;

namespace RalveZa {
	/// <summary>
	/// Variant for signals with no parameters, whose action takes no arguments.
	/// </summary>
	public class Listener : BaseListener {
		public Signal signal;
		public Action action;

		public Listener (Signal signal, Action action, ListenerMediationEvent activationEvent, ListenerMediationEvent deactivationEvent) : base(activationEvent, deactivationEvent) {
			if (signal == null) {
				Logger.Error("signal is null");
			}
			this.signal = signal;
			this.action = action;
		}

		/// <summary>
		/// This is only reached through BaseListener.RegisterListener, whose flag stops the same
		/// action from being added twice.
		/// </summary>
		protected override void AddCallBack () {
			signal.AddListener (action);
		}

		/// <summary>
		/// Detaches whatever delegate the public action field holds now. If action is reassigned
		/// while registered, the delegate that was originally added stays attached to the signal.
		/// </summary>
		protected override void RemoveCallBack () {
			signal.RemoveListener (action);
		}
	}

	/// <summary>
	/// One-parameter variant; the action receives the signal's single value.
	/// </summary>
	public class Listener<T> : BaseListener {
		public Signal<T> signal;
		public Action<T> action;

		public Listener (Signal<T> signal, Action<T> action, ListenerMediationEvent activationEvent, ListenerMediationEvent deactivationEvent) : base(activationEvent, deactivationEvent) {
			if (signal == null) {
				Logger.Error("signal is null");
			}
			this.signal = signal;
			this.action = action;
		}

		protected override void AddCallBack () {
			signal.AddListener (action);
		}

		protected override void RemoveCallBack () {
			signal.RemoveListener (action);
		}
	}

	/// <summary>
	/// Two-parameter variant; the argument types match Signal&lt;T, U&gt; in order.
	/// </summary>
	public class Listener<T, U> : BaseListener {
		public Signal<T, U> signal;
		public Action<T, U> action;

		public Listener (Signal<T, U> signal, Action<T, U> action, ListenerMediationEvent activationEvent, ListenerMediationEvent deactivationEvent) : base(activationEvent, deactivationEvent) {
			if (signal == null) {
				Logger.Error("signal is null");
			}
			this.signal = signal;
			this.action = action;
		}

		protected override void AddCallBack () {
			signal.AddListener (action);
		}

		protected override void RemoveCallBack () {
			signal.RemoveListener (action);
		}
	}

	/// <summary>
	/// Three-parameter variant; otherwise identical to the others.
	/// </summary>
	public class Listener<T, U, V> : BaseListener {
		public Signal<T, U, V> signal;
		public Action<T, U, V> action;

		public Listener (Signal<T, U, V> signal, Action<T, U, V> action, ListenerMediationEvent activationEvent, ListenerMediationEvent deactivationEvent) : base(activationEvent, deactivationEvent) {
			if (signal == null) {
				Logger.Error("signal is null");
			}
			this.signal = signal;
			this.action = action;
		}

		protected override void AddCallBack () {
			signal.AddListener (action);
		}

		protected override void RemoveCallBack () {
			signal.RemoveListener (action);
		}
	}

	/// <summary>
	/// Four-parameter variant, the highest arity defined here.
	/// </summary>
	public class Listener<T, U, V, W> : BaseListener {
		public Signal<T, U, V, W> signal;
		public Action<T, U, V, W> action;

		public Listener (Signal<T, U, V, W> signal, Action<T, U, V, W> action, ListenerMediationEvent activationEvent, ListenerMediationEvent deactivationEvent) : base(activationEvent, deactivationEvent) {
			if (signal == null) {
				Logger.Error("signal is null");
			}
			this.signal = signal;
			this.action = action;
		}

		protected override void AddCallBack () {
			signal.AddListener (action);
		}

		protected override void RemoveCallBack () {
			signal.RemoveListener (action);
		}
	}
}
