// Replaces StrangeIoC (a small working stand-in, not the library): the map from types (and names) to what injection
// hands out.
using System;
using strange.framework.api;

namespace strange.extensions.injector.api
{
	public interface IInjectionBinder : IInstanceProvider
	{
		IInjector injector { get; }

		IInjectionBinding Bind<T>();

		void Unbind<T>();

		IInjectionBinding GetBinding<T>();

		IInjectionBinding GetBinding(Type key);

		object GetInstance(Type key, object name);
	}

	/// <summary>
	/// An injection binder whose CrossContext() bindings are shared with every context.
	/// </summary>
	public interface ICrossContextInjectionBinder : IInjectionBinder
	{
	}
}
