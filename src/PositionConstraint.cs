using UnityEngine;

[ExecuteInEditMode]
public class PositionConstraint : AbstractConstraint
{
	public Transform target;
	public Vector3 worldOffset;
	public Vector3 localOffset;

	public void SetTarget( Transform newTarget)
	{
		// Records this object's current offset from the new target, in this object's rotation frame, as localOffset.
		localOffset = transform.InverseTransformDirection( transform.position - newTarget.position - worldOffset );
		target = newTarget;
	}

	#region AbstractConstraint
	public override void UpdateNow()
	{
		if( target == null )
			return;

		var worldPos = target.position;
		worldPos += worldOffset;
		// localOffset is rotated by this object's rotation, not the target's.
		worldPos += transform.TransformDirection( localOffset );

		transform.position = worldPos;
	}
	#endregion
}
