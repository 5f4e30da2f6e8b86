// Replaces StrangeIoC (a small working stand-in, not the library): a binding of an InjectionBinder. It answers for
// one or more types under an optional name, with a value, a singleton or a new instance of
// its concrete type each time.
using System;
using System.Collections.Generic;

namespace strange.extensions.injector.api
{
	public class InjectionBinding : IInjectionBinding
	{
		internal InjectionBinder owner;
		internal readonly List<Type> keys = new List<Type>();
		internal Type concrete;
		internal object value;
		internal bool hasValue;
		internal bool valueInjected;
		internal bool singleton;
		internal object instance;
		internal object name;

		internal InjectionBinding(InjectionBinder owner, Type key)
		{
			this.owner = owner;
			keys.Add(key);
		}

		public IInjectionBinding Bind<T>()
		{
			keys.Add(typeof(T));
			owner.Register(typeof(T), this);
			return this;
		}

		public IInjectionBinding To<T>()
		{
			concrete = typeof(T);
			return this;
		}

		public IInjectionBinding ToSingleton()
		{
			singleton = true;
			return this;
		}

		public IInjectionBinding ToValue(object value)
		{
			this.value = value;
			hasValue = true;
			return this;
		}

		public IInjectionBinding ToName(object name)
		{
			this.name = name;
			return this;
		}

		public IInjectionBinding CrossContext()
		{
			owner.MoveToCrossContext(this);
			return this;
		}
	}
}
