/*
 * Interpolates between two vectors without clamping t, so values outside 0 to 1 extrapolate.
 */
using UnityEngine;

namespace RalveZa {
	public static class MathUtil {
		public static Vector3 LerpUnclamped(Vector3 from, Vector3 to, float t) {
			return t*to + (1f-t)*from;
		}
	}
}
