// Replaces StrangeIoC (a small working stand-in, not the library): maps view types to mediator types. A view that
// registers is injected; the mediator bound to its type is added to the view's GameObject (unless the object holds
// one already), injected with the view under the view's own type, and its OnRegister called.
using System;
using System.Collections.Generic;
using strange.extensions.injector.api;

namespace strange.extensions.mediation.impl
{
	public class MediationBinder
	{
		private readonly InjectionBinder injectionBinder;
		private readonly Dictionary<Type, MediationBinding> bindings = new Dictionary<Type, MediationBinding>();
		private readonly Dictionary<View, List<Mediator>> mediators = new Dictionary<View, List<Mediator>>();

		public MediationBinder(IInjectionBinder injectionBinder)
		{
			this.injectionBinder = (InjectionBinder)injectionBinder;
		}

		public MediationBinding Bind<T>()
		{
			var binding = new MediationBinding();
			bindings[typeof(T)] = binding;
			return binding;
		}

		internal void Trigger(View view)
		{
			injectionBinder.injector.Inject(view);
			MediationBinding binding;
			if (!bindings.TryGetValue(view.GetType(), out binding))
			{
				return;
			}
			var added = new List<Mediator>();
			mediators[view] = added;
			foreach (Type type in binding.mediators)
			{
				// A copy made by Instantiate holds its original's mediator already: as StrangeIoC does, it gets no other.
				if (view.gameObject.GetComponent(type) != null)
				{
					continue;
				}
				var mediator = (Mediator)view.gameObject.AddComponent(type);
				injectionBinder.WithValues(new[] { view.GetType() }, new object[] { view }, () => injectionBinder.injector.Inject(mediator));
				added.Add(mediator);
				mediator.OnRegister();
			}
		}

		internal void Remove(View view)
		{
			List<Mediator> added;
			if (mediators.TryGetValue(view, out added))
			{
				mediators.Remove(view);
				foreach (Mediator mediator in added)
				{
					mediator.OnRemove();
				}
			}
		}
	}

	public class MediationBinding
	{
		internal readonly List<Type> mediators = new List<Type>();

		public MediationBinding To<T>()
		{
			mediators.Add(typeof(T));
			return this;
		}
	}
}
