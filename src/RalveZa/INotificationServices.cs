/*
 * Declares a parameterless callback delegate for a timer's expiration.
 */
namespace RalveZa
{
	public delegate void OnTimerExpiration();
}
