/*
 * Receives a call when the busy indicator is shown and another when it is hidden.
 */
using UnityEngine;

namespace RalveZa
{
		public interface IBusyCallback {
				void OnShowBusy();
				void OnHideBusy();
		}
}
