using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// The ways to log in to the game server, by the id the server knows them by.
    /// </summary>
    public class TurboLoginType
    {
        static readonly Dictionary<string, TurboLoginType> idDict = new Dictionary<string, TurboLoginType>();

        public static readonly TurboLoginType DEVICE = new TurboLoginType("device");
        public static readonly TurboLoginType FACEBOOK = new TurboLoginType("facebook");
        public static readonly TurboLoginType PLATFORM = new TurboLoginType("platform");
        public static readonly TurboLoginType SESSION = new TurboLoginType("session");
        public static readonly TurboLoginType DEV = new TurboLoginType("dev");

        public readonly string id;

        TurboLoginType(string id)
        {
            this.id = id;
            idDict.Add(id, this);
        }

        /// <summary>
        /// Unknown ids give null.
        /// </summary>
        public static TurboLoginType GetById(string id)
        {
            TurboLoginType loginType;
            idDict.TryGetValue(id, out loginType);
            return loginType;
        }

        public override string ToString()
        {
            return id;
        }
    }
}
