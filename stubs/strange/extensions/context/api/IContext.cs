// Replaces StrangeIoC (a small working stand-in, not the library): a context, the bindings of one part of the game.
namespace strange.extensions.context.api
{
	public interface IContext
	{
		/// <summary>Makes the bindings and, when the context starts itself, launches it.</summary>
		IContext Start();
	}

	/// <summary>The MonoBehaviour at the root of a context.</summary>
	public interface IContextView
	{
		IContext context { get; set; }
	}

	/// <summary>Names under which a context binds itself and its view.</summary>
	public enum ContextKeys
	{
		/// <summary>The context (IContext).</summary>
		CONTEXT,
		/// <summary>The context view's GameObject.</summary>
		CONTEXT_VIEW
	}
}
