namespace RalveZa
{
    /*
        Shared data between the states
    */
    public class TurboAuthBlackboard {
        // Which login provider process to use for authentication
        public TurboLoginType providerType;
        // Create a new account if the login provider is not
        // already associated with an account
        public bool autocreateAccount;
        // Flag to indicate that the login call is to associate
        // a login provider with an account, not to log in
        public bool associateProvider;
        // Flag to indicate that the login call is to unlink a login
        // provider from an account, not to log in
        public bool unassociateProvider;
        // The response from the login call
        public LoginResponseVO responseVO;
        // Flag to indicate that the current session are invalid,
        // therefore saved session token should be deleted
        public bool deleteSessionToken;
        // Attempts made so far for login
        public int attemptsCount;
    }
}
