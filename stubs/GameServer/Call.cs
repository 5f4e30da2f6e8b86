// Stand-in of the game's server (not rebuilt): one call to it, its method, the request's fields and the player of
// its session token (null when none was sent).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Call
    {
        public readonly string method;
        public readonly JObject data;
        /// <summary>The session token sent, if any, and its player.</summary>
        public string token;
        public Player player;

        public Call(string method, JObject data)
        {
            this.method = method;
            this.data = data;
        }

        public string Text(string field)
        {
            JToken value = data[field];
            return value == null || value.Type == JTokenType.Null ? null : (string)value;
        }

        public List<string> List(string field)
        {
            JArray value = data[field] as JArray;
            return value == null ? new List<string>() : value.Select(v => (string)v).ToList();
        }

        public Dictionary<string, string> Map(string field)
        {
            JObject value = data[field] as JObject;
            return value == null ? new Dictionary<string, string>()
                : value.Properties().ToDictionary(p => p.Name, p => p.Value.Type == JTokenType.String || p.Value.Type == JTokenType.Null ? (string)p.Value : p.Value.ToString());
        }
    }
}
