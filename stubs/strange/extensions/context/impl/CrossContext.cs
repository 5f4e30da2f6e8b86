// Replaces StrangeIoC (a small working stand-in, not the library): a context with an injection binder. The first
// context makes the cross-context binder; every later one shares it.
using strange.extensions.context.api;
using strange.extensions.injector.api;

namespace strange.extensions.context.impl
{
	public class CrossContext : Context
	{
		public ICrossContextInjectionBinder injectionBinder { get; set; }

		public CrossContext()
		{
		}

		public CrossContext(object view, bool autoStartup) : base(view, autoStartup)
		{
		}

		protected override void addCoreComponents()
		{
			base.addCoreComponents();
			var binder = new InjectionBinder();
			var first = firstContext as CrossContext;
			binder.crossContextBinder = first == null || first == this || first.injectionBinder == null
				? new InjectionBinder()
				: ((InjectionBinder)first.injectionBinder).crossContextBinder;
			injectionBinder = binder;
			injectionBinder.Bind<IInjectionBinder>().ToValue(injectionBinder);
			injectionBinder.Bind<IContext>().ToValue(this).ToName(ContextKeys.CONTEXT);
		}
	}
}
