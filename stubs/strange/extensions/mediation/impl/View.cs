// Replaces StrangeIoC (a small working stand-in, not the library): a MonoBehaviour that registers with its context
// when it wakes (the context of the nearest context view up its Transform tree, else the
// first context) and leaves it when it is destroyed.
using strange.extensions.context.impl;
using UnityEngine;

namespace strange.extensions.mediation.impl
{
	public class View : MonoBehaviour
	{
		private Context registeredContext;

		protected virtual void Awake()
		{
			Register();
		}

		protected virtual void Start()
		{
			Register();
		}

		protected virtual void OnDestroy()
		{
			if (registeredContext != null)
			{
				registeredContext.RemoveView(this);
				registeredContext = null;
			}
		}

		private void Register()
		{
			if (registeredContext != null)
			{
				return;
			}
			Context context = null;
			for (Transform t = transform; t != null && context == null; t = t.parent)
			{
				ContextView view = t.GetComponent<ContextView>();
				if (view != null)
				{
					context = view.context as Context;
				}
			}
			registeredContext = context ?? Context.firstContext;
			if (registeredContext != null)
			{
				registeredContext.AddView(this);
			}
		}
	}
}
