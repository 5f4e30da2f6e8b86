/*
 * Named execution modes with a lookup from id string to instance. Each static instance registers
 * itself in map from its constructor. GetVisualModeById resolves ids back to those instances, and
 * for a null or unknown id it logs an error and returns Invalid.
 */
using System.Collections.Generic;

namespace RalveZa
{
    public class PlayerCommandExecutionMode
    {
        public static PlayerCommandExecutionMode Default = new PlayerCommandExecutionMode("default");
        public static PlayerCommandExecutionMode Playback = new PlayerCommandExecutionMode("playback");
        public static PlayerCommandExecutionMode Ftue = new PlayerCommandExecutionMode("ftue");
        public static PlayerCommandExecutionMode Invalid = new PlayerCommandExecutionMode("invalid");
        public static PlayerCommandExecutionMode Off = new PlayerCommandExecutionMode("off");
        
        private static Dictionary<string, PlayerCommandExecutionMode> map;

        private PlayerCommandExecutionMode(string modeId)
        {
            id = modeId;
            
            // Static fields initialize in declaration order, so the instances above run this
            // constructor before map could receive an initializer; creating map lazily here is
            // what lets them register. A repeated id would make Add throw.
            if (map == null)
            {
                map = new Dictionary<string, PlayerCommandExecutionMode>();
            }
            
            map.Add(id, this);
        }

        public string id { get; private set; }

        public static PlayerCommandExecutionMode GetVisualModeById(string visualMode)
        {
            if (map == null || visualMode == null || !map.ContainsKey(visualMode))
            {
                BattleCoreLogger.Error(string.Format("Could not find visual mode with ID '{0}'.", visualMode));
                return Invalid;
            }
            
            return map[visualMode];
        }
    }
}
