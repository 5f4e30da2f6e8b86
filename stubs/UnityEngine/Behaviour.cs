// Stand-in of the Unity engine (not rebuilt): UnityEngine.Behaviour, a component that can be enabled, and its
// life: Awake and OnEnable when it becomes active, Start before its first Update, OnDisable, OnDestroy.
namespace UnityEngine
{
    /// <summary>
    /// Awake runs once, on first activation, even while the behaviour is disabled. OnEnable then
    /// schedules Start through PlayerLoop. Demolish stops a MonoBehaviour's coroutines and invokes
    /// before OnDestroy.
    /// </summary>
    public class Behaviour : Component
    {
        bool m_Enabled = true;
        internal bool enabledFlag { get { return m_Enabled; } set { m_Enabled = value; } }
        internal bool awoken;
        internal bool enabledState;
        internal bool started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (!awoken || destroyed) return;
                if (value && gameObject.activeInHierarchy) Wake();
                else if (!value) Disable();
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && enabledState && !destroyed && gameObject.activeInHierarchy; } }

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                PlayerLoop.Register(this);
                Messages.Call(this, "Awake");
                if (destroyed || !gameObject.activeInHierarchy) return;
            }
            if (m_Enabled && !enabledState)
            {
                enabledState = true;
                Messages.Call(this, "OnEnable");
                if (!started) PlayerLoop.ScheduleStart(this);
            }
        }

        internal void Disable()
        {
            if (!enabledState) return;
            enabledState = false;
            Messages.Call(this, "OnDisable");
        }

        internal void Demolish()
        {
            Disable();
            if (!awoken) return;
            MonoBehaviour mb = this as MonoBehaviour;
            if (mb != null) { mb.StopAllCoroutines(); mb.CancelInvoke(); }
            Messages.Call(this, "OnDestroy");
            PlayerLoop.Unregister(this);
        }
    }
}
