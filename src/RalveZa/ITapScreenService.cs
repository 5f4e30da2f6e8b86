/*
 * Defines coroutine waits for a screen tap, with or without a timeout. It also sets up the tap
 * input collider and the tap callback.
 */
using System.Collections;

namespace RalveZa
{
	public interface ITapScreenService
	{
		IEnumerator WaitForScreenToBeTapped();
		IEnumerator WaitForScreenToBeTappedWithTimeout(float timeout);
		void SetColliderInputDetectable (InputDetectable input);
		void SetTapCallback( System.Action callback );
	}
}
