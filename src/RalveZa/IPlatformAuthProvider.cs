namespace RalveZa
{
    /// <summary>
    /// Platform sign-in on top of the base auth provider.
    /// </summary>
    public interface IPlatformAuthProvider : IAuthProvider
    {
        /// <summary>
        /// Performs a login with the underlying platform provider.
        /// </summary>
        void Login();

        /// <summary>
        /// Determines if a login action against the underlying platform provider was initiated (not that it was successful).
        /// </summary>
        /// <returns><c>true</c> if login process initiated, <c>false</c> otherwise.</returns>
        bool LoginAttempted();

        /// <summary>
        /// Attempts the last successful login.
        /// </summary>
        /// <param name="currentLoginRecord">Current login record.</param>
        void AttemptLastSuccessfulLogin(LoginRecordVO currentLoginRecord);

        /// <summary>
        /// Gets the user name of the currently authenticated user.
        /// </summary>
        /// <returns>The user name.</returns>
        string GetUserName();
    }
}
