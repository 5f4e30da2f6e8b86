/*
 * Copies clearing and projection settings from sourceCamera onto this object's own Camera each
 * time UpdateNow runs; with no source it does nothing.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class CameraConstraint : AbstractConstraint
{
	public Camera sourceCamera;

	#region AbstractConstraint
	public override void UpdateNow()
	{
		if( sourceCamera == null )
			return;

		GetComponent<Camera>().clearFlags = sourceCamera.clearFlags;
		GetComponent<Camera>().backgroundColor = sourceCamera.backgroundColor;
		GetComponent<Camera>().orthographic = sourceCamera.orthographic;
		GetComponent<Camera>().orthographicSize = sourceCamera.orthographicSize;
		GetComponent<Camera>().fieldOfView = sourceCamera.fieldOfView;
		GetComponent<Camera>().nearClipPlane = sourceCamera.nearClipPlane;
		GetComponent<Camera>().farClipPlane = sourceCamera.farClipPlane;
		// Assigning aspect fixes this camera's ratio to the source's value instead of letting it
		// follow its own viewport.
		GetComponent<Camera>().aspect = sourceCamera.aspect;
		GetComponent<Camera>().rect = sourceCamera.rect;
	}
	#endregion
}
