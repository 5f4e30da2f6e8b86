// Replaces StrangeIoC (a small working stand-in, not the library): the life of a context. Start() adds the core
// components (when a view was given), instantiates them, maps the bindings and runs
// postBindings; with autoStartup, Launch() follows once the context view has started.
using strange.extensions.context.api;
using UnityEngine;

namespace strange.extensions.context.impl
{
	public class Context : IContext
	{
		/// <summary>The first context made; CrossContext bindings go through its binder.</summary>
		public static Context firstContext;

		/// <summary>The GameObject of the context view.</summary>
		public object contextView { get; set; }

		protected bool autoStartup;

		public Context()
		{
			if (firstContext == null)
			{
				firstContext = this;
			}
		}

		public Context(object view, bool autoStartup) : this()
		{
			this.autoStartup = autoStartup;
			var behaviour = view as MonoBehaviour;
			contextView = behaviour != null ? behaviour.gameObject : view;
			addCoreComponents();
		}

		public virtual IContext Start()
		{
			instantiateCoreComponents();
			mapBindings();
			postBindings();
			if (autoStartup)
			{
				var view = contextView as GameObject;
				if (view != null)
				{
					view.AddComponent<ContextLauncher>().context = this;
				}
				else
				{
					Launch();
				}
			}
			return this;
		}

		/// <summary>Runs once the bindings are in place and the context view has started.</summary>
		public virtual void Launch()
		{
		}

		/// <summary>Runs when the context view is destroyed.</summary>
		public virtual void OnRemove()
		{
			if (firstContext == this)
			{
				firstContext = null;
			}
		}

		/// <summary>A view under this context woke up.</summary>
		public virtual void AddView(object view)
		{
		}

		/// <summary>A view under this context is being destroyed.</summary>
		public virtual void RemoveView(object view)
		{
		}

		protected virtual void addCoreComponents()
		{
		}

		protected virtual void instantiateCoreComponents()
		{
		}

		protected virtual void mapBindings()
		{
		}

		protected virtual void postBindings()
		{
		}
	}
}
