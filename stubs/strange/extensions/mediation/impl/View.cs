// Replaces StrangeIoC (a small working stand-in, not the library): a MonoBehaviour that registers with its context
// when it wakes (the context of the nearest context view up its Transform tree; when none stands yet, it tries
// again in Start, and then falls back to the first context) and leaves it when it is destroyed.
using strange.extensions.context.impl;
using UnityEngine;

namespace strange.extensions.mediation.impl
{
	public class View : MonoBehaviour
	{
		private Context registeredContext;

		protected virtual void Awake()
		{
			Register(false);
		}

		protected virtual void Start()
		{
			Register(true);
		}

		protected virtual void OnDestroy()
		{
			if (registeredContext != null)
			{
				registeredContext.RemoveView(this);
				registeredContext = null;
			}
		}

		private void Register(bool finalTry)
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
			registeredContext = context ?? (finalTry ? Context.firstContext : null);
			if (registeredContext != null)
			{
				registeredContext.AddView(this);
			}
		}
	}
}
