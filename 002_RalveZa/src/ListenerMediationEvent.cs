namespace RalveZa
{
	/// <summary>
	/// Lifecycle points at which a mediated listener can be notified.
	/// </summary>
	public enum ListenerMediationEvent
    {
        ON_ENABLE,
        ON_DISABLE,
        ON_REGISTER,
        ON_REMOVE
    }
}
