/*
 * Shared base for factories that register game pieces by uid. Subclasses fill modelMap, lookups go
 * through GetModel or the indexer, and the uid counter lives in the match state that each subclass
 * exposes through currentUid. Init has to run before any creation because it supplies matchState;
 * it also clears the map.
 */
using System.Collections.Generic;

namespace RalveZa
{
    public abstract class GamePieceModelFactory<T> : IGamePieceModelFactory<T> where T : GamePieceModel
    {

        protected readonly Dictionary<int, T> modelMap;
        protected MatchStateModel matchState;
        
        protected GamePieceModelFactory()
        {
            modelMap = new Dictionary<int, T>();
        }

        public void Init(MatchStateModel match)
        {
            this.matchState = match;
            this.CleanUp();
        }

        public void CleanUp()
        {
            modelMap.Clear();
        }
        
        /// <summary>
        /// A missing uid is logged and returns null rather than throwing.
        /// </summary>
        public virtual T GetModel (int uid)
        {
            if (!modelMap.ContainsKey(uid))
            {
                BattleCoreLogger.Error("Could not find model with UID " + uid);
                return null;
            }
            return modelMap[uid];
        }

        public T this[int uid]
        {
            get { return GetModel(uid); }
        }

        public abstract int currentUid { get; set; }

        public void DecrementUID()
        {
            currentUid--;
        }

        public void ClearEntry(int uid)
        {
            if (!modelMap.ContainsKey(uid))
            {
                BattleCoreLogger.Error("Could not find model with UID " + uid);
                return;
            }
            modelMap.Remove(uid);
        }
    }
}
