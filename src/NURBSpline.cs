/*
 * Evaluates a uniform B-spline of configurable order over a list of control points. Edits change
 * only the point list and clear _initialized. The first Evaluate or ToPolyLine afterwards rebuilds
 * the padded control array and the integer knot vector, and these cached arrays are serialized
 * along with the points. ToPolyLine samples Evaluate at evenly spaced t values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class NURBSpline {

	[SerializeField] bool _initialized;

	//including padding for knots at the end
	[SerializeField] Vector3[] _allControlPoints;
	[SerializeField] float[] _knots;

	[SerializeField] List<Vector3> _controlPoints = new List<Vector3>();
	[SerializeField] int _order = 3;

	public NURBSpline() {}

	public NURBSpline(int order) {
		this.order = order;
	}

	public NURBSpline(IEnumerable<Vector3> points) {
		_controlPoints = new List<Vector3>(points);
	}

	public NURBSpline(params Vector3[] points) {
		_controlPoints = new List<Vector3>(points);
	}

	public int numPoints {
		get { return _controlPoints.Count; }
	}

	public Vector3[] controlPoints {
		get { return _controlPoints.ToArray(); }
	}

	public int order {
		get { return _order; }
		set {
			// Orders below 2 are ignored without notice.
			if (value < 2) { return; }
			_initialized = false;
			_order = value;
		}
	}

	public bool isValid {
		get { return _order <= numPoints; }
	}

	public void ReverseOrder() {
		_controlPoints.Reverse();
		_initialized = false;
	}

	public void AppendPoint(Vector3 p) {
		InsertPoint(_controlPoints.Count, p);
	}

	public void InsertPoint(int index, Vector3 p) {
		_controlPoints.Insert(index, p);
		_initialized = false;
	}

	public void EditPoint(int index, Vector3 p) {
		_controlPoints[index] = p;
		_initialized = false;
	}

	public void DeletePoints(params int[] indexes) {
		for (int i=0; i<indexes.Length; i++) {
			int index = indexes[i];
			_controlPoints.RemoveAt(index);
			
			//update later indexes to account for deletion
			for (int j=0; j<indexes.Length; j++) {
				if (indexes[j] > index) {
					indexes[j]--;
				}
			}
		}
		_initialized = false;
	}

	void Initialize() {
		_initialized = true;

		//we prepad control points to account for the clamped range

		int pad = _order-2;

		//insert pads and control points
		_allControlPoints = new Vector3[_controlPoints.Count + (pad*2)];
		for (int i=0; i<pad; i++) {
			_allControlPoints[i] = _controlPoints[0];
		}
		for (int i=0; i<_controlPoints.Count; i++) {
			_allControlPoints[pad+i] = _controlPoints[i];
		}
		for (int i=0; i<pad; i++) {
			_allControlPoints[pad+_controlPoints.Count+i] = _controlPoints[_controlPoints.Count-1];
		}

		//generate knots
		int numKnots = _order + _allControlPoints.Length;
		_knots = new float[numKnots];
		for (int knot=0; knot<numKnots; knot++) {
			_knots[knot] = knot;
		}
	}

	public Vector3 Evaluate(float t) {
		if (!_initialized) { Initialize(); }

		// Keeps u strictly below the last knot of the range.
		if (t >= 1.0f) { t = 0.999999f; }

		//scale 0 to 1 into the appropriate range
		float u = (1.0f-t) * _knots[_order-1] + t * _knots[_allControlPoints.Length];
		
		//find the appropriate knot
		int knot = 0;
		while (_knots[knot] <= u) {
			knot++;
		}
		//we only need to consider the control points around the u value
		int start = knot-_order;
		if (knot > _allControlPoints.Length) { knot = _allControlPoints.Length; }
		if (start < 0) { start = 0; }
		
		//calculate point
		Vector3 p = new Vector3();
		for (int i=start; i<knot; i++) {
			float n = N(i, _order, u, _knots);
			p.x += _allControlPoints[i].x * n;
			p.y += _allControlPoints[i].y * n;
			p.z += _allControlPoints[i].z * n;
		}
		
		return p;
	}

	float N(int i, int k, float u, float[] knots) {
		// Cox-de Boor recursion: order 1 is 1 on the half-open span from knots[i] to knots[i+1]
		// and 0 elsewhere, and higher orders blend two order k-1 terms.
		if (k == 1) {
			if (knots[i] <= u && u < knots[i+1]) {
				return 1.0f;
			}
			return 0.0f;
		}

		//replacing divides by zero with zeroes
		float denomLeft = knots[i+k-1] - knots[i];
		float tLeft = u - knots[i];
		float left = 0.0f;
		if (denomLeft != 0.0f && tLeft != 0.0f) {
			left = tLeft * N(i, k-1, u, knots) / denomLeft;
		}

		float denomRight = knots[i+k] - knots[i+1];
		float tRight = -u + knots[i+k];
		float right = 0.0f;
		if (denomRight != 0.0f && tRight != 0.0f) {
			right = tRight * N(i+1, k-1, u, knots) / denomRight;
		}

		return left + right;
	}

	public Vector3[] ToPolyLine(int samplesPerSegment) {
		if (!_initialized) { Initialize(); }
		
		// 16 samples per segment with 4 points gives 49 samples, at t = 0, 1/48, and so on up to
		// 1.
		int numSamples = (samplesPerSegment * (numPoints-1)) + 1;
		Vector3[] points = new Vector3[numSamples];
		
		for (int sample=0; sample<numSamples; sample++) {
			float t = (float)sample/(float)(numSamples-1);
			points[sample] = Evaluate(t);
		}
		
		return points;
	}
}
