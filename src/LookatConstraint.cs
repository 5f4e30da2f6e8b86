/*
 * Turns this object to face lookatTarget plus targetOffset, optionally pinning one coordinate of
 * that point, then adds a local Euler rotation.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LookatConstraint : AbstractConstraint
{
	public enum ConstrainAxis
	{
		None = 0,
		X = 1,
		Y = 2,
		Z = 3
	}

	public Transform lookatTarget;

	[HideInInspector]
	public bool constrainX = true;

	public ConstrainAxis constrainAxis;
	public Vector3 targetOffset;
	public Vector3 addRotation;
	public Vector3 upVector = Vector3.up;

	#region AbstractConstraint
	protected override void Awake()
	{
		base.Awake();

		// backwards compatibility
		if(!constrainX && constrainAxis == ConstrainAxis.None)
			constrainAxis = ConstrainAxis.X;
	}

	public override void UpdateNow()
	{
		if( lookatTarget == null )
			return;

		var lookPos = lookatTarget.position + targetOffset;

		// X keeps the look point at this object's height so the look direction stays horizontal; Y
		// pins the look point's z, and Z pins its x, to this object's own.
		if( constrainAxis == ConstrainAxis.X )
			lookPos.y = transform.position.y;
		else if( constrainAxis == ConstrainAxis.Y )
			lookPos.z = transform.position.z;
		else if( constrainAxis == ConstrainAxis.Z )
			lookPos.x = transform.position.x;

		transform.LookAt( lookPos, upVector );
		// Applied after LookAt in local space, so it rotates relative to the look direction; for
		// example, (0,180,0) turns the object to face away.
		transform.localRotation *= Quaternion.Euler( addRotation );
	}
	#endregion

	/// <summary>
	/// The gizmo marks the look point before any axis pinning, so with an axis constraint it can
	/// differ from the point actually used.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		if( lookatTarget == null ) return;

		var lookPos = (lookatTarget.position + targetOffset);
		Gizmos.color = new Color( 1f, 1f, 1f, 0.4f );
		Gizmos.DrawLine( transform.position, lookPos );

		Gizmos.color = new Color( 1f, 0.7f, 0f );
		Gizmos.DrawSphere( lookPos, 0.07f );
	}
}
