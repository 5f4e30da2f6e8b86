using UnityEngine;
using System.Collections.Generic;
using RalveZa;

/// <summary>
/// Polyline resampled so all points sit the same arc distance apart, which lets t map linearly to
/// distance.
/// </summary>
[System.Serializable]
public class UniformPolyCurve {

	[SerializeField] Vector3[] _points;
	[SerializeField] float _segmentLength;
	[SerializeField] float _curveLength;

	public UniformPolyCurve(Vector3[] sourcePoints, float segmentLength) {
		ResampleFromPoints(sourcePoints, segmentLength, out _points, out _segmentLength, out _curveLength);
	}

	public UniformPolyCurve(NURBSpline spline, int numSamplesPerSegment, float segmentLength) {
		Vector3[] sourcePoints = spline.ToPolyLine(numSamplesPerSegment);
		ResampleFromPoints(sourcePoints, segmentLength, out _points, out _segmentLength, out _curveLength);
	}

	public UniformPolyCurve(NURBSpline spline, int numSamplesPerSegment, float segmentLength, Matrix4x4 localToWorldMatrix) {
		Vector3[] sourcePoints = spline.ToPolyLine(numSamplesPerSegment);
		for (int i=0; i<sourcePoints.Length; i++) {
			sourcePoints[i] = localToWorldMatrix.MultiplyPoint(sourcePoints[i]);
		}
		ResampleFromPoints(sourcePoints, segmentLength, out _points, out _segmentLength, out _curveLength);
	}

	public Vector3[] points {
		get { return _points; }
	}
	
	public float segmentLength {
		get { return _segmentLength; }
	}
	
	public float length {
		get { return _curveLength; }
	}

	public Vector3 Evaluate(float t) {

		// Clamped to the second-to-last point so secondIndex stays in range even at t of 1.
		int firstIndex = Mathf.Clamp(Mathf.FloorToInt(t*(_points.Length-1)), 0, _points.Length-2);
		int secondIndex = firstIndex + 1;

		Vector3 p0 = _points[firstIndex];
		Vector3 p1 = _points[secondIndex];

		float t0 = firstIndex*_segmentLength/_curveLength;
		float t1 = secondIndex*_segmentLength/_curveLength;
		
		// now scale t to the specific segment.
		float segT = (t-t0) / (t1-t0);
		// Unclamped so small float differences between t and the segment bounds still extrapolate
		// rather than snap.
		return MathUtil.LerpUnclamped(p0, p1, segT);
	}

	public void ReverseOrder() {
		List<Vector3> points = new List<Vector3>(_points);
		points.Reverse();
		_points = points.ToArray();
	}

	/// <summary>
	/// Needs at least two source points and a positive segLength; a zero-length curve gives zero
	/// segments.
	/// </summary>
	static void ResampleFromPoints(Vector3[] points, float segLength, out Vector3[] outPoints, out float outSegLength, out float outCurveLen) {

		//list of distances along each segment in points
		float[] segmentLengths = new float[points.Length-1];
		float curveLength = 0.0f;
		
		for (int i=0; i<points.Length-1; i++) {
			segmentLengths[i] = Vector3.Distance(points[i], points[i+1]);
			curveLength += segmentLengths[i];
		}

		//split the arc into an even number of pieces based on the target segment length
		int numSegments = (int)Mathf.Ceil(curveLength / segLength);

		//recompute the real value of the segment length
		outSegLength = curveLength / (float)numSegments;

		//compute the length of the curve and its new points
		outCurveLen = outSegLength * (float)numSegments;
		outPoints = new Vector3[numSegments+1];
		outPoints[0] = points[0];

		//go through all segments to find the appropriate start and end points
		for (int i=1; i<outPoints.Length-1; i++) {
			float distance = i*outSegLength;

			float totalDist = segmentLengths[0];
			for (int j=1; j<points.Length; j++) {
				
				// Finds the first source segment whose end lies past the target distance and
				// interpolates inside it.
				if (totalDist > distance) {

					//compute a t value between the beginning and end of the segment
					float segStart = totalDist - segmentLengths[j-1];
					float segT = (distance-segStart) / (totalDist-segStart);

					//interpolate the two points to acquire the right one
					Vector3 start = points[j-1];
					Vector3 end = points[j];
					outPoints[i] = Vector3.Lerp(start, end, segT);
					break;
				
				} else {
					totalDist += segmentLengths[j];

				}
			}
		}
		
		//move over the last point, it shouldn't be moved
		outPoints[outPoints.Length-1] = points[points.Length-1];
	}

	public override string ToString() {
		return string.Format ("[UniformPolyCurve: points={0}, segmentLength={1}, length={2}]", points.Length, segmentLength, length);
	}
}
