namespace RalveZa
{
    /// <summary>
    /// A service that is used to prevent the battle scene from transitioning too early (before the match data is ready)
    /// This is needed when we don't want to disable the battle loading screen UI
    /// - we do want to keep the loading screen and we do want to load the battle scene, but we don't want (until some conditions are met) to transition to the battle scene
    /// - Currently it is used during practice mode (we want to load the battle scene + persist the battle loading screen UI, but we don't want to transition to the scene before the match data is ready)
    /// </summary>
    public interface IMatchSceneLock
    {
        /// <summary>
        /// Set when the match scene is queued for unload.
        /// </summary>
        bool isMatchSceneQueuedForUnload { get; set; }
        /// <summary>
        /// True once every added lock id has been cleaned.
        /// </summary>
        bool isLockClear { get; }
        /// <summary>
        /// Adds a lock id; the return value reports whether it was added, so a duplicate id may not
        /// be added twice.
        /// </summary>
        bool AddLockId(string id);
        /// <summary>
        /// Removes the lock id; the scene may transition once no ids remain.
        /// </summary>
        void CleanLock(string id);
    }
}
