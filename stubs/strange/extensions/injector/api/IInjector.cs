// Replaces StrangeIoC (a small working stand-in, not the library): fills the [Inject] members of objects.
namespace strange.extensions.injector.api
{
	public interface IInjector
	{
		/// <summary>Fills target's [Inject] members, runs its [PostConstruct] methods, returns it.</summary>
		object Inject(object target);

		object Inject(object target, bool attemptConstructorInjection);

		/// <summary>Clears target's [Inject] members.</summary>
		void Uninject(object target);
	}
}
