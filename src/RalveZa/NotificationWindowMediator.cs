/*
 * Queues each visual notification the signal brings and shows them in the window one at a time. A
 * new one is shown at once only when the window is not visible. Each time the window hides, the
 * next waiting one is shown.
 */
using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// Shows the visual notifications one at a time, in the order they come.
    /// </summary>
    public class NotificationWindowMediator : ListenerMediator
    {
        [Inject]
        public NotificationWindowView view { get; set; }

        [Inject]
        public VisualNotificationSignal visualNotificationSignal { get; set; }

        /// <summary>
        /// Notifications waiting for the window, oldest first.
        /// </summary>
        private readonly Queue<VisualNotificationInfo> pending = new Queue<VisualNotificationInfo>();

        protected override void RegisterListeners()
        {
            base.RegisterListeners();
            RegisterListener<VisualNotificationInfo>(visualNotificationSignal, OnVisualNotification, ListenerMediationEvent.ON_REGISTER, ListenerMediationEvent.ON_REMOVE);
            // Hiding the window is what moves the queue on. Without this listener, anything queued
            // while a notification is showing would wait until the next signal arrives.
            RegisterListener(view.presentable.onHidden, ShowNext, ListenerMediationEvent.ON_REGISTER, ListenerMediationEvent.ON_REMOVE);
        }

        private void OnVisualNotification(VisualNotificationInfo info)
        {
            pending.Enqueue(info);
            if (!view.presentable.isVisible)
            {
                ShowNext();
            }
        }

        private void ShowNext()
        {
            if (pending.Count > 0)
            {
                view.Show(pending.Dequeue());
            }
        }
    }
}
