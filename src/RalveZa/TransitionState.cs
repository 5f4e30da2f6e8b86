/*
 * Transition stages, from Uninitialized at zero to fully completed.
 */
namespace RalveZa
{
	public enum TransitionState
	{
		Uninitialized = 0,
		TransitionOutCompleted,
		TransitionInCompleted,
		TransitionFullyCompleted
	}
}
