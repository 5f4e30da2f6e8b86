// Replaces StrangeIoC (a small working stand-in, not the library): launches a self-starting context from the
// engine's Start of its context view's GameObject, so Launch follows the view's own Start.
using UnityEngine;

namespace strange.extensions.context.impl
{
	public class ContextLauncher : MonoBehaviour
	{
		internal Context context;

		private void Start()
		{
			context.Launch();
			Destroy(this);
		}
	}
}
