/*
 * Places this object on curveTarget's uniformPolyCurve at curvePosition plus worldOffset. It can
 * also turn the object to face a point slightly further along the curve.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CurveConstraint : AbstractConstraint
{
	public NURBSplineComponent curveTarget;

	[Range(0,1)]
	public float curvePosition;
	public Vector3 worldOffset;
	public Vector3 localOffset;

	[Header("Orientation")]
	public bool enableOrientation;
	[Range(-0.1f, 0.1f)]
	public float lookatCurveOffset = 0.02f;

	#region AbstractConstraint
	public override void UpdateNow()
	{
		if( curveTarget == null )
			return;

		if (curveTarget.uniformPolyCurve == null)
		{
			curveTarget.Resample();
		}

		//position
		var worldPos = curveTarget.uniformPolyCurve.Evaluate( curvePosition );
		worldPos += worldOffset;

		// Without orientation, localOffset is rotated by the object's current rotation. With
		// orientation, localOffset is added after LookAt through localPosition, in parent space.
		if( !enableOrientation )
			worldPos += transform.TransformDirection(localOffset);

		transform.position = worldPos;

		//orientation
		if( enableOrientation )
		{
			// The sum is not clamped: at 0.99 with an offset of 0.02 the curve is asked for 1.01,
			// and a negative offset looks backward.
			var lookatTarget = curveTarget.uniformPolyCurve.Evaluate( curvePosition + lookatCurveOffset );
			transform.LookAt( lookatTarget );
			transform.localPosition += localOffset;
		}
	}
	#endregion

	#region Properties
	public float curvePos
	{
		get { return curvePosition; }
		set { curvePosition = value; }
	}
	#endregion
}
