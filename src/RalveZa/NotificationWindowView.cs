using strange.extensions.mediation.impl;

namespace RalveZa
{
    /// <summary>
    /// The window that slides in to tell of a quest's or an achievement's progress, and slides out
    /// by itself (NotificationPresentableView).
    /// </summary>
    public class NotificationWindowView : View
    {
        public NotificationPresentableView presentable;
        public LocalizedLabel headlineLabel;
        public LocalizedLabel textLabel;
        public UISlider progressBar;

        public void Show(VisualNotificationInfo info)
        {
            headlineLabel.SetLabel(info.headline);
            textLabel.SetLabel(info.text);
            progressBar.value = info.maxProgress > 0 ? (float)info.progress / info.maxProgress : 0f;
            presentable.PresentView();
        }
    }
}
