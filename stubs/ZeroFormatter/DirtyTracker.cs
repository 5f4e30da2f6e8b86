// Stand-in for ZeroFormatter's DirtyTracker: marks a deserialized object, and every object that
// holds it, as changed, so that they are re-encoded instead of copied.
namespace ZeroFormatter
{
    public class DirtyTracker
    {
        readonly DirtyTracker parent;

        public bool IsDirty { get; private set; }

        public DirtyTracker()
        {
        }

        DirtyTracker(DirtyTracker parent)
        {
            this.parent = parent;
        }

        public DirtyTracker CreateChild()
        {
            return new DirtyTracker(this);
        }

        public void Dirty()
        {
            for (var tracker = this; tracker != null; tracker = tracker.parent)
            {
                tracker.IsDirty = true;
            }
        }
    }
}
