/*
 * Follows target's position plus offsets and copies the target's rotation.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TransformConstraint : AbstractConstraint
{
	public Transform target;
	public Vector3 worldOffset;
	public Vector3 localOffset;

	#region AbstractConstraint
	public override void UpdateNow()
	{
		if( target == null )
			return;

		var worldPos = target.position;
		worldPos += worldOffset;
		// localOffset is rotated by the rotation set in the previous update, because the target's
		// rotation is copied only afterwards.
		worldPos += transform.TransformDirection( localOffset );

		transform.position = worldPos;
		transform.rotation = target.rotation;
	}
	#endregion
}
