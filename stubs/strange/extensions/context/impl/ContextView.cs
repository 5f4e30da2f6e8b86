// Replaces StrangeIoC (a small working stand-in, not the library): the MonoBehaviour at the root of a context; its
// subclass makes and starts the context, which is removed when the view is destroyed.
using strange.extensions.context.api;
using UnityEngine;

namespace strange.extensions.context.impl
{
	public class ContextView : MonoBehaviour, IContextView
	{
		public IContext context { get; set; }

		protected virtual void OnDestroy()
		{
			var removed = context as Context;
			if (removed != null)
			{
				removed.OnRemove();
			}
		}
	}
}
