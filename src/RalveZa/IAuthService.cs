using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RalveZa
{
	/// <summary>
	/// Coordinates the authentication providers for the player's session.
	/// </summary>
	public interface IAuthService {
		void Init ();

		/// <summary>
		/// Reports whether the session-based login flow is in use.
		/// </summary>
		bool sessionedFlow { get; set; }
		/// <summary>
		/// A queue of login records. Its order is the order in which records were enqueued.
		/// </summary>
		Queue<LoginRecordVO> loginRecords { get; set; }
		
		/// <summary>
		/// Login the Session.
		/// </summary>
		void LoginSession();

		/// <summary>
		/// Log the player in with a specific authentication provider.
		/// </summary>
		/// <param name="authProvider">Authentication provider.</param>
		void Login(EnumAuthProvider authProvider);

		/// <summary>
		/// Log the player out with a specified authentication provider
		/// </summary>
		/// <param name="authProvider">Authentication provider.</param>
		void Logout(EnumAuthProvider authProvider);
		
		/// <summary>
		/// Log the player in with the last authentication provider he used to log in.
		/// </summary>
		void AttemptLastSuccessfulLogin();

		/// <summary>
		/// Player succeeded logging in
		/// </summary>
		void LoginSuccess(LoginResponseVO responseVO = null);

		/// <summary>
		/// Player failed logging in
		/// </summary>
		void LoginFail(LoginResponseVO responseVO = null);

        /// <summary>
		/// Facebook user data does not match Unity
		/// </summary>
		void ShowFacebookUsersDontMatch();

		/// <summary>
		/// Platform user data does not match Unity
		/// </summary>
		void ShowPlatformUsersDontMatch();

		/// <summary>
		/// Trying to create a new account with Platform but the account already exists on Unity
		/// </summary>
	    void ShowAccountExists();

		/// <summary>
		/// The callback is optional.
		/// </summary>
		void ShowErrorMessage(NativePopupType error, System.Action callback = null);

		/// <summary>
		/// Unlike ShowErrorMessage, this requires a callback, which receives the user's choice.
		/// </summary>
		void ShowErrorDialog(NativePopupType error, System.Action<NativeDialogResult> callback);
	}
}
