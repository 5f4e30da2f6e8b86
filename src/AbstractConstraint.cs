/*
 * Base for components that recompute their transform or settings in UpdateNow. The updateRule
 * flags choose which Unity callbacks call it, and the ManagedUpdate flag lets a parent CameraShot
 * call it through ManagedOrderedUpdate in hierarchy order. Several flags can be set at once, so
 * one frame can run UpdateNow more than once.
 */
using UnityEngine;
using RalveZa;

public abstract class AbstractConstraint : MonoBehaviour, IManagedOrderUpdatable
{
	[EnumFlags]
	public ConstraintUpdateRule updateRule = ConstraintUpdateRule.OnUpdate;

	public bool managedUpdateEnabled { get; protected set; }

	protected virtual void Awake()
	{
		// This is read once, here, so a later change to the ManagedUpdate flag has no effect
		// unless a subclass sets managedUpdateEnabled itself.
		managedUpdateEnabled = (updateRule & ConstraintUpdateRule.ManagedUpdate) == ConstraintUpdateRule.ManagedUpdate;
	}

	protected virtual void OnEnable()
	{
		if((updateRule & ConstraintUpdateRule.OnEnable) == ConstraintUpdateRule.OnEnable)
			UpdateNow();
	}

	protected virtual void Start()
	{
		if((updateRule & ConstraintUpdateRule.OnStart) == ConstraintUpdateRule.OnStart)
			UpdateNow();
	}

	protected virtual void FixedUpdate()
	{
		if((updateRule & ConstraintUpdateRule.OnFixedUpdate) == ConstraintUpdateRule.OnFixedUpdate)
			UpdateNow();
	}

	protected virtual void Update()
	{
		if((updateRule & ConstraintUpdateRule.OnUpdate) == ConstraintUpdateRule.OnUpdate)
			UpdateNow();
	}

	protected virtual void LateUpdate()
	{
		if((updateRule & ConstraintUpdateRule.OnLateUpdate) == ConstraintUpdateRule.OnLateUpdate)
			UpdateNow();
	}

	public void ManagedOrderedUpdate()
	{
		UpdateNow();
	}

	public abstract void UpdateNow();
}
