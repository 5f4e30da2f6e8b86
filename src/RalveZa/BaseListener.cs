
/*
 * Keeps a pair of ListenerMediationEvent values, and uses the registerd flag to make
 * RegisterListener and RemoveListener idempotent. As a result, a subclass's AddCallBack or
 * RemoveCallBack runs once per state change.
 */
namespace RalveZa {
public class BaseListener
{
	public ListenerMediationEvent activationEvent;
	public ListenerMediationEvent deactivationEvent;
	private bool registerd = false;

	public BaseListener (ListenerMediationEvent activationEvent, ListenerMediationEvent deactivationEvent)
	{
		this.activationEvent = activationEvent;
		this.deactivationEvent = deactivationEvent;
	}

	public void RegisterListener() {
		if (!registerd) {
			AddCallBack ();
			registerd = true;
		}
	}

	public void RemoveListener() {
		if (registerd) {
			RemoveCallBack ();
			registerd = false;
		}
	}

	protected virtual void AddCallBack() {
	}

	protected virtual void RemoveCallBack() {
	}
}
}
