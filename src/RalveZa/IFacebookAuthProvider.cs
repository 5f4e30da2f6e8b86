using UnityEngine;

namespace RalveZa
{
	/// <summary>
	/// Adds Facebook-specific login to IAuthProvider.
	/// </summary>
	public interface IFacebookAuthProvider : IAuthProvider {

		/// <summary>
		/// Login of the sdk on facebook.
		/// </summary>
		void Login();

		/// <summary>
		/// Attempts the last successful login using the given login record.
		/// </summary>
		void AttemptLastSuccessfulLogin(LoginRecordVO currentLoginRecord);
	}
}
