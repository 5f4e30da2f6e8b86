// Replaces StrangeIoC (a small working stand-in, not the library): one binding of an injection binder.
namespace strange.extensions.injector.api
{
	public interface IInjectionBinding
	{
		/// <summary>Also answers for T.</summary>
		IInjectionBinding Bind<T>();

		/// <summary>Hands out instances of T (built, with their constructor and [Inject] members filled).</summary>
		IInjectionBinding To<T>();

		/// <summary>Builds one instance the first time it is asked for, and hands it out from then on.</summary>
		IInjectionBinding ToSingleton();

		IInjectionBinding ToValue(object value);

		/// <summary>Answers only [Inject(name)] and GetInstance(type, name).</summary>
		IInjectionBinding ToName(object name);

		/// <summary>Moves the binding to the binder that every context shares.</summary>
		IInjectionBinding CrossContext();
	}
}
