namespace RalveZa
{
	/// <summary>
	/// Lifecycle points at which a mediated listener can be notified.
	/// </summary>
	public enum ListenerMediationEvent
    {
        ON_ENABLE,
        // The mediator reads the default ON_ENABLE under this name.
        AUTO = ON_ENABLE,
        ON_DISABLE,
        ON_REGISTER,
        ON_REMOVE
    }
}
