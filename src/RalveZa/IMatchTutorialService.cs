using RalveZa;

namespace RalveZa
{
    /// <summary>
    /// A service that encapsulates working with timers.
		/// Use CountdownTimer for simple start/stop/query 
		/// for status or TimeManager.DelayedCall for callbacks.
    /// </summary>
    public interface IMatchTutorialService
    {
		/// <summary>
		/// Starts the timer.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="duration">Duration.</param>
		void StartTimer(string id, float duration);

		/// <summary>
		/// Deletes the timer.
		/// </summary>
		/// <param name="id">Identifier.</param>
		void DeleteTimer(string id);

		/// <summary>
		/// Does a timer exist.
		/// </summary>
		/// <returns><c>true</c>, if timer exists, <c>false</c> otherwise.</returns>
		/// <param name="id">Identifier.</param>
		bool DoesTimerExist(string id);
	}
}
