/*
 * Moves this object to curvePosition on the spline, treating the spline point as local to the
 * curve's transform, and turns it to face lookTarget.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CurveWithLookConstraint : AbstractConstraint
{
	[SerializeField]
	NURBSplineComponent curveTarget;
	[SerializeField]
	Transform lookTarget;

	[Range(0,1)]
	public float curvePosition;

	Transform thisTransform;
	Transform curveTransform;

	#region AbstractConstraint
	public override void UpdateNow()
	{
		// A missing reference disables the component, which also stops CameraShot's managed calls,
		// since those require the component to be enabled.
		if (curveTarget == null || lookTarget == null)
		{
			enabled = false;
			return;
		}

		if (thisTransform == null)
		{
			thisTransform = GetComponent<Transform>();
		}

		if (curveTransform == null)
		{
			curveTransform = curveTarget.GetComponent<Transform>();
		}

		var worldPos = curveTransform.TransformPoint( curveTarget.spline.Evaluate( curvePosition ) );
		thisTransform.position = worldPos;
		thisTransform.rotation = Quaternion.LookRotation( lookTarget.position - worldPos );
	}
	#endregion
}
