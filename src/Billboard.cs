/*
 * Each Awake and Update, rotates this object about world X through its own position by the gap
 * between the main camera's X Euler angle and its own.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
	private Camera _referenceCamera;

	void Awake()
	{
		if(!_referenceCamera)
		{
			_referenceCamera = Camera.main;
		}

		RotateBillboard();
	}

	void Update()
	{
		RotateBillboard();
	}

	void RotateBillboard()
	{
		// Looked up again on every call; with no main camera, nothing rotates.
		_referenceCamera = Camera.main;

		if(_referenceCamera == null)
		{
			return;
		}

		float xRotationDelta = _referenceCamera.transform.eulerAngles.x - this.transform.eulerAngles.x;

		if(xRotationDelta == 0)
		{
			return;
		}

		transform.RotateAround(transform.position, Vector3.right, xRotationDelta);
	}
}
