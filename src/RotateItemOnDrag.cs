using UnityEngine;

public class RotateItemOnDrag : MonoBehaviour {
	public Transform nodeToRotate;
	
	private bool isDragging;
	private bool wasDragging;

	public delegate void OnDragFinished();
	public OnDragFinished dragFinishedHandler;

	public delegate void OnDragStarted();
	public OnDragStarted dragStartedHandler;

	///default Y value for snapping back (so unitcards alwaysl look at the camer)
	public float defaultY = 210;
	private float DRAG_THRESHOLD = 0.1f;
	void Update()
	{
		// Start and finish handlers fire once, on the frame the drag state changes.
		if (wasDragging && !isDragging)
		{
			// we were dragging and have let go
		if(dragFinishedHandler != null) dragFinishedHandler();
		}
		else if (!wasDragging && isDragging)
		{
			// originally no drag and dragging now
		if(dragStartedHandler != null) dragStartedHandler();
		}
		wasDragging = isDragging;
	}
	
	void OnDragEnd()
	{
		isDragging = false;
	}

	/// <summary>
	/// Rotation follows every drag, but only a rightward delta of at least the threshold counts as
	/// a drag.
	/// </summary>
	void OnDrag(Vector2 delta)
	{
		if (!enabled)
			return;
		Vector3 euler = nodeToRotate.localEulerAngles;
		nodeToRotate.localRotation = Quaternion.Euler(euler.x, euler.y - delta.x, euler.z);
		
		if (delta.x >= DRAG_THRESHOLD)
		{
			isDragging = true;
		}	
	}

	void OnDisable()
	{		
		if(nodeToRotate == null)
			return;
		
		// On disable the node tweens back to the default yaw over a quarter second, keeping x and
		// z.
		Vector3 euler = nodeToRotate.localEulerAngles;
			euler.y = defaultY;
		
		GoKitTweenExtensions.localEularAnglesTo(nodeToRotate.transform, 0.25f, euler);
		
		isDragging = false;
	}
}
