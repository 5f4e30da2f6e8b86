/*
 * One shot for CameraShotsManager: it holds its camera, the blend weight the manager reads and
 * writes, and an optional Animator. In whichever Unity callbacks managedUpdateRule selects, it
 * walks its own hierarchy and calls ManagedOrderedUpdate on components that opt in. This gives
 * their constraints a fixed parent-before-child order.
 */
using UnityEngine;
using System;
using RalveZa;

[ExecuteInEditMode]
public class CameraShot : MonoBehaviour
{
	[Flags]
	public enum ManagedUpdateRule
	{
		/// <summary>
		/// These are flag values and can be combined; each callback below checks only its own bit.
		/// </summary>
		None = 1,
		OnEnable = 2,
		OnStart = 4,
		OnFixedUpdate = 8,
		OnUpdate = 16,
		OnLateUpdate = 32
	}
	
	[SerializeField]
	Camera _shotCamera;
	
	[HideInInspector]
	[Range(0,1)]
	public float weight;

	[EnumFlags]
	[Tooltip("If any child components need to be updated manually, they will be updated with this rule (IManagedOrderUpdatable)")]
	public ManagedUpdateRule managedUpdateRule = ManagedUpdateRule.OnLateUpdate;

	Animator _animator;

	#region MonoBehavior
	void Awake()
	{
		// Falls back to the first Camera found on this object or its children.
		if( _shotCamera == null )
			_shotCamera = GetComponentInChildren<Camera>();
	}

	void OnEnable()
	{
		if( (managedUpdateRule & ManagedUpdateRule.OnEnable) == ManagedUpdateRule.OnEnable )
			UpdateManaged();
	}

	void Start()
	{
		if( (managedUpdateRule & ManagedUpdateRule.OnStart) == ManagedUpdateRule.OnStart )
			UpdateManaged();
	}

	void FixedUpdate()
	{
		if( (managedUpdateRule & ManagedUpdateRule.OnFixedUpdate) == ManagedUpdateRule.OnFixedUpdate )
			UpdateManaged();
	}

	void Update()
	{
		if( (managedUpdateRule & ManagedUpdateRule.OnUpdate) == ManagedUpdateRule.OnUpdate )
			UpdateManaged();
	}

	void LateUpdate()
	{
		if( (managedUpdateRule & ManagedUpdateRule.OnLateUpdate) == ManagedUpdateRule.OnLateUpdate )
			UpdateManaged();
	}
	#endregion

	void UpdateManaged()
	{
		UpdateManagedUpdatablesInChildrenRecursive( transform );
	}

	/// <summary>
	/// Walks the hierarchy depth-first: the components on a GameObject run in GetComponents order,
	/// then each child runs in sibling order, and an inactive object skips its whole subtree. Only
	/// enabled components that implement IManagedOrderUpdatable and report managedUpdateEnabled are
	/// called.
	/// </summary>
	void UpdateManagedUpdatablesInChildrenRecursive( Transform t )
	{
		if( !t.gameObject.activeInHierarchy )
			return;

		var monoBehaviours = t.gameObject.GetComponents<MonoBehaviour>();
		for( int i = 0; i < monoBehaviours.Length; i++ )
		{
			var monoBehaviour = monoBehaviours[i] as IManagedOrderUpdatable;
			if( monoBehaviour != null && monoBehaviours[i].enabled && monoBehaviour.managedUpdateEnabled )
				monoBehaviour.ManagedOrderedUpdate();
		}

		for( int i = 0; i < t.childCount; i++ )
			UpdateManagedUpdatablesInChildrenRecursive( t.GetChild( i ) );
	}

	public Camera camera
	{
		get { return _shotCamera; }
	}

	public Animator animator
	{
		get
		{
			if( _animator == null )
				_animator = GetComponent<Animator>();
			return _animator;
		}
	}
}
