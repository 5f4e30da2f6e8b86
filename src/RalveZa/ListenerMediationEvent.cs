namespace RalveZa
{
	/// <summary>
	/// Lifecycle points at which a mediated listener can be notified.
	/// </summary>
	public enum ListenerMediationEvent
    {
        ON_ENABLE,
        // The mediators read the default ON_ENABLE under these names.
        AUTO = ON_ENABLE,
        WHILE_ENABLED = ON_ENABLE,
        ON_DISABLE,
        ON_REGISTER,
        ON_REMOVE,
        // Mediators that hook a listener once, from OnRegister to OnRemove, read these names.
        ADD = ON_REGISTER,
        REMOVE = ON_REMOVE
    }
}
