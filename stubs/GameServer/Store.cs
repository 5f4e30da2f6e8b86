// Stand-in of the game's server (not rebuilt): everything it keeps: players, the accounts and session tokens that
// lead to them, matches (as the client's MatchVO JSON), the matchmaker's queue and the pushes sent. Saved as JSON after each call
// when it was given a file.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Store
    {
        public Dictionary<string, Player> players = new Dictionary<string, Player>();
        /// <summary>"provider:access token" to the player's id.</summary>
        public Dictionary<string, string> accounts = new Dictionary<string, string>();
        /// <summary>Session token to the player's id.</summary>
        public Dictionary<string, string> sessions = new Dictionary<string, string>();
        public Dictionary<string, JObject> matches = new Dictionary<string, JObject>();
        /// <summary>Match queue to the id of the player waiting in it.</summary>
        public Dictionary<string, string> waiting = new Dictionary<string, string>();
        /// <summary>The push notifications sent to players (delivered by a device service, not rebuilt).</summary>
        public List<JObject> pushes = new List<JObject>();
        public int nextId;

        [JsonIgnore] string file;

        public static Store Load(string file)
        {
            Store store = file != null && File.Exists(file) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(file)) : new Store();
            store.file = file;
            return store;
        }

        public void Save()
        {
            if (file == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllText(file, JsonConvert.SerializeObject(this));
        }

        public string NewId(string kind)
        {
            return kind + "-" + (++nextId);
        }
    }
}
