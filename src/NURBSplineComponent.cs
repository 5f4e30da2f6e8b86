/*
 * Holds a spline and caches a world-space uniform resampling of it, rebuilt in Awake or on demand.
 */
using UnityEngine;

/// <summary>
/// A container for a uniform spline in the game world. 
/// </summary>
[ExecuteInEditMode]
public class NURBSplineComponent : MonoBehaviour {

	[HideInInspector] public NURBSpline spline = new NURBSpline();

	[Range(0.05f,2.0f)]
	public float segmentLength = 0.1f;
	
	[Range(2,64)]
	[Tooltip("Higher samples improves the accuracy of the curvature.")]
	public int numSamples = 16;

	void Awake() {
		Resample();
	}

	public UniformPolyCurve uniformPolyCurve {
		get;
		private set;
	}

	public float length {
		get {
			if (uniformPolyCurve == null) { Resample(); }
			// Returns 1 when the spline has fewer points than its order, since Resample then
			// builds no curve.
			return (uniformPolyCurve == null) ? 1.0f : uniformPolyCurve.length;
		}
	}

	public void Resample() {
		if (!spline.isValid) { return; }
		uniformPolyCurve = new UniformPolyCurve(spline, numSamples, segmentLength, transform.localToWorldMatrix);
	}
}
