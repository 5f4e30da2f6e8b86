/*
 * Copies target's world rotation, then applies localOffset as Euler degrees in the target's own
 * frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class OrientationConstraint : AbstractConstraint
{
	public Transform target;
	public Vector3 localOffset;

	#region AbstractConstraint
	public override void UpdateNow()
	{
		if( target == null )
			return;

		var finalRotation = target.rotation;

		if ( localOffset.magnitude > 0)
			finalRotation *= Quaternion.Euler( localOffset );

		transform.rotation = finalRotation;
	}
	#endregion
}
