/*
 * Places this object between target1 and target2 according to weight, and can blend their
 * rotations as well.
 */
using UnityEngine;
using RalveZa;

[ExecuteInEditMode]
public class WeightedTransformConstraint : AbstractConstraint
{
	public Transform target1;
	public Transform target2;

	[Range(0,1)]
	public float weight;

	public bool enableRotation = true;

	#region AbstractConstraint
	public override void UpdateNow()
	{
		if( target1 == null || target2 == null )
			return;

		transform.position = MathUtil.LerpUnclamped( target1.position, target2.position, weight );

		// Quaternion.Lerp clamps weight to 0..1, so 0.25 gives a rotation a quarter of the way
		// from target1 to target2.
		if( enableRotation )
			transform.rotation = Quaternion.Lerp(target1.rotation, target2.rotation, weight);
	}
	#endregion
}
