/*
 * UI navigation operations: push, pop, their modal forms, pop-to, and pop-to-main-then-push.
 */
namespace RalveZa
{
	public enum UINavigationOperationType
	{
		PUSH = 0,
		PUSHMODAL,
		POP,
		POPMODAL,
		POPTO,
		POPTOMAINANDPUSH
	}
}
