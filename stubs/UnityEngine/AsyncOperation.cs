// Stand-in of the Unity engine (not rebuilt): UnityEngine.AsyncOperation and ResourceRequest: work that
// ends in a later frame; the player loop polls it, and a coroutine that yields it waits for isDone.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get { return isDone ? 1f : 0f; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;

        internal AsyncOperation() { }

        // Registers the operation with the player loop, which calls Poll each frame until it is done.
        internal void Begin() { PlayerLoop.operations.Add(this); }

        internal virtual void Poll() { isDone = true; }
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
