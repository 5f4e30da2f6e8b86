/*
 * Base for input states that deliver one input or gesture message to a target GameObject and any
 * additional ones. OnEnter retains the message data, picks the input or gesture path by its
 * message type, and for each object either sends a Unity message named by FunctionName or calls a
 * subclass hook on that object's detector component. Subclasses override the name, the hooks and
 * the signal flags to change the route.
 */
using UnityEngine;

namespace RalveZa
{
public abstract class AbstractInputState
{
	protected InputMessageData data;
	protected InputDetectable inputDetectable;

	protected abstract string FunctionName();

	protected AbstractInputState ()
	{
	}

	protected virtual bool DelayEvent()
	{
		return false;
	}

	protected virtual bool InputHasSignal()
	{
		return true;
	}

	protected virtual bool GestureHasSignal()
	{
		return true;
	}
	
	public void OnEnter(InputMessageData data)
	{
		this.data = data;
		this.data.Retain();
		
		// A state that delays returns here with the data retained and still held in the field, so
		// nothing is forwarded in this call.
		if (this.DelayEvent())
		{
			return;
		}
		
		if (this.data.messageDataType == MessageDataType.MessageDataInput)
		{
			ForwardInputs();
		}
		else if (this.data.messageDataType == MessageDataType.MessageDataGesture)
		{
			ForwardGestures();
		}
		
		// The field is cleared first; Release is then called through the parameter, which still
		// refers to the same data.
		this.data = null;
		data.Release();
	}
	
	protected void ForwardInputs()
	{
		InputDetectable inputDetectable = this.data.targetGameObject.GetComponent<InputDetectable>();
		ForwardInput( inputDetectable, this.data.targetGameObject );
		if ( this.data.additionalGameObjects != null)
		{
			foreach (var go in this.data.additionalGameObjects) {
				inputDetectable = go.GetComponent<InputDetectable>();
				ForwardInput( inputDetectable, go);
			}
		}
	}
	
	protected virtual void ForwardInput(InputDetectable input, GameObject go)
	{
		var shouldBroadcast = ((input == null) || (!InputHasSignal()));
        var shouldBroadcast2 = true;
        // True when the detector names a different forwarding target; the message is then repeated
        // on that target, recursively, until an object with no detector or no distinct target is
        // reached.
        var forwardsToSelf = ((input != null) && (input.forwardToTarget != null) && (go != input.forwardToTarget));
		if ( shouldBroadcast || shouldBroadcast2 )
		{	
			go.SendMessage(this.FunctionName(), this.data.paramObj, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			this.OnInput(input);
		}
		
		if (forwardsToSelf)
		{
			go = input.forwardToTarget;
			input = go.GetComponent<InputDetectable>();
			ForwardInput( input, go );
		}
	}
	
	protected void ForwardGestures()
	{
		GestureDetectable gestureDetectable = this.data.targetGameObject.GetComponent<GestureDetectable>();
		ForwardGesture( gestureDetectable, this.data.targetGameObject );

		if (this.data.additionalGameObjects != null) 
		{
			foreach (var go in this.data.additionalGameObjects) {
				gestureDetectable = go.GetComponent<GestureDetectable>();
				ForwardGesture( gestureDetectable, go);	
			}
		}

	}
	
	protected void ForwardGesture(GestureDetectable gesture, GameObject go)
	{
		// A missing GestureDetectable, or a state reporting no gesture signal, falls back to a
		// SendMessage that needs no receiver.
		if ((gesture == null) || (!GestureHasSignal()))
		{
			go.SendMessage(this.FunctionName(), this.data.paramObj, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			this.OnGesture(gesture);
		}	
	}
	
	protected virtual void OnInput(InputDetectable input)
	{
		
	}
	
	protected virtual void OnGesture(GestureDetectable gesture)
	{
		
	}
}
}
