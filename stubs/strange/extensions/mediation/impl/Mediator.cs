// Replaces StrangeIoC (a small working stand-in, not the library): the component its context adds beside a view of
// the type it is bound to, injected with that view.
using UnityEngine;

namespace strange.extensions.mediation.impl
{
	public class Mediator : MonoBehaviour
	{
		/// <summary>Runs once the mediator is injected.</summary>
		public virtual void OnRegister()
		{
		}

		/// <summary>Runs when its view is destroyed.</summary>
		public virtual void OnRemove()
		{
		}
	}
}
