using UnityEngine;

namespace RalveZa
{
	/// <summary>
	/// The states below are queried separately, so more than one may be checked in sequence by
	/// callers.
	/// </summary>
	public interface IAuthProvider {
		/// <summary>
		/// Init the authentication provider.
		/// The provider should check if it has a valid player id in its own cache and dispatch a Login Success if that is the case.
		/// Check if already logged in, if that's the case, get out.
		/// </summary>
		void Init();

		/// <summary>
		/// Reports whether this provider is active.
		/// </summary>
		bool IsActive();
		/// <summary>
		/// Tells you if it is currently logging in or not.
		/// </summary>
		/// <returns><c>true</c>, if in login state, <c>false</c> otherwise.</returns>
		bool IsLoggingIn();
		/// <summary>
		/// IsLoggedIn and IsLoggedOut are separate queries, and both may be false while a login is
		/// in progress.
		/// </summary>
		bool IsLoggedIn();
		bool IsLoggedOut();

		/// <summary>
		/// Logout of the last successful session.
		/// </summary>
		void Logout();
	}
}
