// Stand-in for the Facebook SDK's FB (Facebook.Unity). Sign-in is not rebuilt: the SDK starts, but
// nobody is ever signed in, a login answers cancelled and a Graph call answers with no data.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return false; }
        }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            if (callback != null)
            {
                callback(new LoginResult());
            }
        }

        public static void LogOut()
        {
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IResult> callback)
        {
            if (callback != null)
            {
                callback(new LoginResult());
            }
        }

        /// <summary>The answer of a call made while nobody is signed in: cancelled, no token, no data.</summary>
        class LoginResult : ILoginResult
        {
            public AccessToken AccessToken
            {
                get { return null; }
            }

            public IDictionary<string, object> ResultDictionary
            {
                get { return null; }
            }
        }
    }
}
