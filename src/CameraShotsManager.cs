/*
 * Drives one result camera from a list of weighted CameraShots. Every LateUpdate, UpdateNow takes
 * the highest-weight shot as the base pose and blends each other weighted shot into it. The
 * BlendToShot and BlendToShotCoroutine overloads animate the weights in a coroutine, and
 * SetCurrentShot snaps them. Only one blend is tracked at a time, and onBlendingComplete fires
 * when a blend runs to its end.
 */
using UnityEngine;
using RalveZa;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.signal.impl;

[ExecuteInEditMode]
public class CameraShotsManager : MonoBehaviour
{
	private delegate float EvalFunc(float u);

	public List<CameraShot> shots;
	public Camera resultCamera;
	
	public bool overrideCullingMaskEnabled;
	public LayerMask overrideCullingMask;

	private Coroutine currentBlendCoroutine;

	public Signal onBlendingComplete = new Signal();

	#region MonoBehavior
	void Awake()
	{
		isBlending = false;
//hack - shouldnt be doing any creation in awake at edit time
		if(shots == null)
			shots = new List<CameraShot>();

		if(resultCamera == null)
		{
			var cameraPairGO = new GameObject();
			cameraPairGO.AddComponent<Camera>();
			cameraPairGO.name = "result_camera";
			cameraPairGO.transform.parent = transform;
			this.resultCamera = cameraPairGO.GetComponent<Camera>();
		}

		// Turns off the shot cameras so the shots do not render themselves; they only supply the
		// pose and field of view for resultCamera.
		foreach( var shot in shots )
			shot.camera.enabled = false;
	}

	void LateUpdate()
	{
		UpdateNow();
	}
	#endregion
	
	public void UpdateNow()
	{
		if (shots.Count == 0)
            return;

        CameraShot dominateShot = shots[0];
        // Strict greater-than keeps the earliest shot on ties, so with every weight at 0, shots[0]
        // is still the base.
        for (var shotIndex = 1; shotIndex < shots.Count; shotIndex++)
		{
            if (shots[shotIndex].weight > dominateShot.weight)
			{
				dominateShot = shots[shotIndex];
			}
        }

        var resultPosition = dominateShot.camera.transform.position;
        var resultRotation = dominateShot.camera.transform.rotation;
        var resultFov = dominateShot.camera.fieldOfView;

		foreach( var shot in shots )
        {
            var shotWeight = shot.weight;
            
            // Deactivate all shots with no weight
            shot.gameObject.SetActive( shotWeight > 0 );
            // Each remaining shot pulls the running result toward itself by its own weight, so
            // list order changes the outcome. With the base at x=0, a 0.5 shot at x=10 gives 5,
            // and a further 0.5 shot at x=20 then gives 12.5.
            if( shotWeight == 0
				|| shot == dominateShot )
				continue;
        
            // Apply all the lerps
            resultPosition = Vector3.Lerp(resultPosition, shot.camera.transform.position, shotWeight);
            resultRotation = Quaternion.Slerp(resultRotation, shot.camera.transform.rotation, shotWeight);
            resultFov = Mathf.Lerp(resultFov, shot.camera.fieldOfView, shotWeight);
        }
        
        // Assign the lerps
        resultCamera.transform.position = resultPosition;
        resultCamera.transform.rotation = resultRotation;
        // Field of view is clamped to 5 to 89 degrees, so a blended 100 becomes 89.
        resultCamera.fieldOfView = Mathf.Clamp(resultFov, 5f, 89f);
        

		// The culling mask is never blended: it comes either from the override or wholly from the
		// dominant shot.
		if( overrideCullingMaskEnabled )
			resultCamera.cullingMask = overrideCullingMask;
		else
        	resultCamera.cullingMask = dominateShot.camera.cullingMask;
	}

	public bool isBlending { get; private set; }
	
//playback / scene directing methods
	public void AnimatorPlayback( bool playAnimations )
	{
		// Speed 0 freezes each shot's Animator and 1 resumes it; null shots and shots without an
		// Animator are skipped.
		foreach( var shot in shots )
			if( shot != null && shot.animator != null )
				shot.animator.speed = playAnimations ? 1 : 0;
	}

	/// <summary>
	/// A duplicate is ignored; a new shot is reparented under this manager before it is listed.
	/// </summary>
	public void AddShot( CameraShot shot )
	{
		if( shots.Contains( shot ) )
			return;
		shot.transform.parent = transform;
		shots.Add( shot );
	}

	/// <summary>
	/// Unity defers destroying the GameObject to the end of the frame, while the list entry is
	/// removed at once.
	/// </summary>
	public void RemoveShot( CameraShot shot )
	{
		if( !shots.Contains(shot) )
			return;

		Destroy( shot.gameObject );
		shots.Remove( shot );
	}

	/// <summary>
	/// Stops the tracked blend first so it cannot overwrite the snapped weights; a shot that is not
	/// in the list leaves every weight at 0.
	/// </summary>
	public void SetCurrentShot( CameraShot targetShot )
	{
		StopCurrentBlends();
		foreach( var otherShot in shots )
			otherShot.weight = otherShot == targetShot ? 1 : 0;
	}

	public void BlendToShot( CameraShot targetShot, float blendTime = 1 )
	{
		// A coroutine cannot start on an inactive GameObject, so the change is applied instantly
		// instead.
		if( !gameObject.activeInHierarchy )
		{
			SetCurrentShot( targetShot );
			return;
		}

		StopCurrentBlends();
		currentBlendCoroutine = StartCoroutine( BlendToShotInternal( targetShot, blendTime ) );
	}

	/// <summary>
	/// Works like BlendToShot, but yields until the blend coroutine finishes so the caller can wait
	/// on it.
	/// </summary>
	public IEnumerator BlendToShotCoroutine(CameraShot targetShot, float blendTime)
	{
		if (!gameObject.activeInHierarchy)
		{
			SetCurrentShot(targetShot);
			yield break;
		}

		StopCurrentBlends();
		currentBlendCoroutine = StartCoroutine(BlendToShotInternal(targetShot, blendTime));
		yield return currentBlendCoroutine;
	}

	/// <summary>
	/// Passing smoothBlend as false snaps, as an inactive manager does. tweenCurve maps normalized
	/// time 0..1 to blend progress. A slaveBlendShot is blended to afterwards, whether the change
	/// snapped or blended.
	/// </summary>
	public void BlendToShot( CameraShot targetShot, float blendTime, AnimationCurve tweenCurve, bool smoothBlend = true, CameraShot slaveBlendShot = null )
	{
		if( !gameObject.activeInHierarchy || !smoothBlend )
		{
			SetCurrentShot( targetShot );

			if(slaveBlendShot != null)
			{
				StartCoroutine(BlendSlaveCameraShot(targetShot, slaveBlendShot));
			}

			return;
		}

		StopCurrentBlends();
		currentBlendCoroutine = StartCoroutine( BlendToShotInternal( targetShot, blendTime, delegate( float u ) { return tweenCurve.Evaluate( u ); }, slaveBlendShot ) );
	}

	/// <summary>
	/// Waits two seconds and moves only the position of the slave shot's camera onto the target
	/// camera. It then starts a one-second linear blend to the slave, which stops any tracked
	/// blend.
	/// </summary>
	public IEnumerator BlendSlaveCameraShot(CameraShot targetShot, CameraShot slaveBlendShot)
	{
		//hack to wait for some transition to finish
		yield return new WaitForSeconds(2f);

		slaveBlendShot.camera.transform.position = targetShot.camera.transform.position;
		BlendToShot(slaveBlendShot);
	}

	public IEnumerator BlendToShotCoroutine(CameraShot targetShot, float blendTime, AnimationCurve tweenCurve)
	{
		if (!gameObject.activeInHierarchy)
		{
			SetCurrentShot(targetShot);
			yield break;
		}

		StopCurrentBlends();
		currentBlendCoroutine = StartCoroutine(BlendToShotInternal(targetShot, blendTime, delegate(float u) { return tweenCurve.Evaluate(u); }));
		yield return currentBlendCoroutine;
	}

	public void BlendToShot( CameraShot targetShot, float blendTime, GoEaseType easeType )
	{
		if( !gameObject.activeInHierarchy )
		{
			SetCurrentShot( targetShot );
			return;
		}

		StopCurrentBlends();
		// The ease function is looked up once; it receives u with the constants 0, 1 and 1, and
		// its result replaces u as the blend progress.
		var easeFunc = GoTweenUtils.easeFunctionForType( easeType );
		currentBlendCoroutine = StartCoroutine( BlendToShotInternal( targetShot, blendTime, delegate( float u ) { return easeFunc( u, 0, 1, 1 ); } ) );
	}

	public IEnumerator BlendToShotCoroutine(CameraShot targetShot, float blendTime, GoEaseType easeType)
	{
		if (!gameObject.activeInHierarchy)
		{
			SetCurrentShot(targetShot);
			yield break;
		}

		StopCurrentBlends();

		var easeFunc = GoTweenUtils.easeFunctionForType(easeType);
		currentBlendCoroutine = StartCoroutine(BlendToShotInternal(targetShot, blendTime, delegate(float u) { return easeFunc(u, 0, 1, 1); }));
		yield return currentBlendCoroutine;
	}

	/// <summary>
	/// Stops only the coroutine stored in currentBlendCoroutine; pending BlendSlaveCameraShot
	/// coroutines keep running.
	/// </summary>
	private void StopCurrentBlends()
	{
		if( currentBlendCoroutine != null )
			StopCoroutine( currentBlendCoroutine );
	}

	/// <summary>
	/// Captures the shots with weight above 0, and their weights, at the start. Each frame those
	/// weights move toward 1 for the target and 0 for the others, and a target that started at 0
	/// takes the curved progress directly. For example, with a linear blend over 2 seconds, shot A
	/// at 1 and target B at 0 are each 0.5 after one second. The last loop then sets every weight
	/// exactly, whatever value the curve ended on.
	/// </summary>
	private IEnumerator BlendToShotInternal( CameraShot targetShot, float blendTime, EvalFunc curveFunc = null, CameraShot slaveBlendShot = null)
	{
		// An unknown target is logged, and the blend ends without touching any weight or
		// dispatching onBlendingComplete.
		if( !shots.Contains( targetShot ) )
		{
			Logger.Error( "BlendToShot error: target shot '" + targetShot.gameObject.GetPath() + "' not part of sequence", gameObject );
			yield break;
		}

		isBlending = true;
		var startActiveShots = shots.Where(s => s.weight > 0).ToArray();
		var startWeights = startActiveShots.Select(s => s.weight).ToArray();
		bool targetIncludedInActiveShots = startActiveShots.Contains( targetShot );

		float timeElapsed = 0;
		while( timeElapsed <= blendTime )
		{
			float u = Mathf.Clamp01( timeElapsed / blendTime );
			float curve_u = curveFunc == null ? u : curveFunc( u );

			for( int i = 0; i < startActiveShots.Length; i++ )
			{
				var shot = startActiveShots[i];
				var targetWeight = shot == targetShot ? 1 : 0;
				shot.weight = Mathf.Lerp( startWeights[i], targetWeight, curve_u );
			}

			if( !targetIncludedInActiveShots )
				targetShot.weight = curve_u;

			yield return null;

			timeElapsed += Time.deltaTime;
		}

		isBlending = false;

		foreach( var shot in shots )
			shot.weight = shot == targetShot ? 1 : 0;

		// Listeners run after isBlending clears and after the weights snap to exactly 1 and 0.
		onBlendingComplete.Dispatch();

		if( slaveBlendShot != null )
			StartCoroutine( BlendSlaveCameraShot( targetShot, slaveBlendShot ) );
	}
}
