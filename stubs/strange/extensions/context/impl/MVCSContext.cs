// Replaces StrangeIoC (a small working stand-in, not the library): a context with a command binder, a mediation
// binder and its view's GameObject bound under ContextKeys.CONTEXT_VIEW.
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace strange.extensions.context.impl
{
	public class MVCSContext : CrossContext
	{
		public ICommandBinder commandBinder { get; set; }

		public MediationBinder mediationBinder { get; set; }

		public MVCSContext()
		{
		}

		public MVCSContext(MonoBehaviour view, bool autoStartup) : base(view, autoStartup)
		{
		}

		protected override void addCoreComponents()
		{
			base.addCoreComponents();
			injectionBinder.Bind<ICommandBinder>().To<CommandBinder>().ToSingleton();
			injectionBinder.Bind<GameObject>().ToValue(contextView).ToName(ContextKeys.CONTEXT_VIEW);
			mediationBinder = new MediationBinder(injectionBinder);
		}

		protected override void instantiateCoreComponents()
		{
			base.instantiateCoreComponents();
			commandBinder = injectionBinder.GetInstance<ICommandBinder>();
		}

		public override void AddView(object view)
		{
			mediationBinder.Trigger((View)view);
		}

		public override void RemoveView(object view)
		{
			mediationBinder.Remove((View)view);
		}
	}
}
