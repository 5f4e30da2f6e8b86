// Replaces StrangeIoC (a small working stand-in, not the library): the injection binder of a context. Bindings made
// with CrossContext() move to the cross-context binder that the first context shares with all
// the others; lookups try the context's own bindings first, then the shared ones.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace strange.extensions.injector.api
{
	public class InjectionBinder : ICrossContextInjectionBinder
	{
		private readonly Dictionary<Type, List<InjectionBinding>> bindings = new Dictionary<Type, List<InjectionBinding>>();
		// Values handed out by type for the object being built right now (a command gets its
		// signal's values, a mediator its view), innermost last.
		private readonly List<Dictionary<Type, object>> overrides = new List<Dictionary<Type, object>>();

		public InjectionBinder()
		{
			injector = new Injector(this);
		}

		public IInjector injector { get; private set; }

		/// <summary>The binder that CrossContext() bindings go to; null for a lone binder.</summary>
		internal InjectionBinder crossContextBinder { get; set; }

		public IInjectionBinding Bind<T>()
		{
			var binding = new InjectionBinding(this, typeof(T));
			Register(typeof(T), binding);
			return binding;
		}

		public void Unbind<T>()
		{
			List<InjectionBinding> list;
			if (bindings.TryGetValue(typeof(T), out list))
			{
				list.RemoveAll(binding => binding.name == null);
			}
		}

		public IInjectionBinding GetBinding<T>()
		{
			return GetBinding(typeof(T));
		}

		public IInjectionBinding GetBinding(Type key)
		{
			return Find(key, null);
		}

		public T GetInstance<T>()
		{
			return (T)GetInstance(typeof(T), null);
		}

		public object GetInstance(Type key)
		{
			return GetInstance(key, null);
		}

		public object GetInstance(Type key, object name)
		{
			object value;
			if (name == null && overrides.Count > 0 && overrides[overrides.Count - 1].TryGetValue(key, out value))
			{
				return value;
			}
			InjectionBinding binding = Find(key, name);
			if (binding == null)
			{
				throw new InvalidOperationException("No injection binding for " + key + (name == null ? "" : " named " + name));
			}
			if (binding.hasValue)
			{
				if (!binding.valueInjected)
				{
					binding.valueInjected = true;
					// A view is injected by its context when it registers.
					if (!(binding.value is strange.extensions.mediation.impl.View))
					{
						injector.Inject(binding.value);
					}
				}
				return binding.value;
			}
			Type type = binding.concrete ?? binding.keys[0];
			if (!binding.singleton)
			{
				return injector.Inject(Construct(type));
			}
			if (binding.instance == null)
			{
				// Kept before its members are filled, so two singletons may inject each other.
				binding.instance = Construct(type);
				injector.Inject(binding.instance);
			}
			return binding.instance;
		}

		/// <summary>Runs build with these values handed out by their types.</summary>
		internal T WithValues<T>(Type[] types, object[] values, Func<T> build)
		{
			var map = new Dictionary<Type, object>();
			for (int i = 0; i < types.Length; i++)
			{
				map[types[i]] = i < values.Length ? values[i] : null;
			}
			overrides.Add(map);
			try
			{
				return build();
			}
			finally
			{
				overrides.RemoveAt(overrides.Count - 1);
			}
		}

		/// <summary>
		/// A new instance of type, through its longest constructor whose parameters are all bound.
		/// </summary>
		internal object Construct(Type type)
		{
			ConstructorInfo[] constructors = type.GetConstructors();
			Array.Sort(constructors, (a, b) => b.GetParameters().Length - a.GetParameters().Length);
			foreach (ConstructorInfo constructor in constructors)
			{
				ParameterInfo[] parameters = constructor.GetParameters();
				if (Array.TrueForAll(parameters, p => Find(p.ParameterType, null) != null))
				{
					object[] args = Array.ConvertAll(parameters, p => GetInstance(p.ParameterType, null));
					return Injector.Call(() => constructor.Invoke(args));
				}
			}
			throw new InvalidOperationException("No constructor of " + type + " can be called with the bound types");
		}

		internal void Register(Type key, InjectionBinding binding)
		{
			List<InjectionBinding> list;
			if (!bindings.TryGetValue(key, out list))
			{
				bindings[key] = list = new List<InjectionBinding>();
			}
			list.Add(binding);
		}

		internal void MoveToCrossContext(InjectionBinding binding)
		{
			if (crossContextBinder == null || crossContextBinder == binding.owner)
			{
				return;
			}
			foreach (Type key in binding.keys)
			{
				bindings[key].Remove(binding);
				crossContextBinder.Register(key, binding);
			}
			binding.owner = crossContextBinder;
		}

		private InjectionBinding Find(Type key, object name)
		{
			List<InjectionBinding> list;
			if (bindings.TryGetValue(key, out list))
			{
				// The latest binding of a type and name wins.
				for (int i = list.Count - 1; i >= 0; i--)
				{
					if (Equals(list[i].name, name))
					{
						return list[i];
					}
				}
			}
			return crossContextBinder != null && crossContextBinder != this ? crossContextBinder.Find(key, name) : null;
		}
	}
}
