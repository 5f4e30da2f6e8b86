namespace RalveZa
{
    /// <summary>
    /// A view that handles the device back button itself, when it is the top view.
    /// </summary>
    public interface IBackButtonEnabledView
    {
        void DispatchBackButtonSignal();
    }
}
