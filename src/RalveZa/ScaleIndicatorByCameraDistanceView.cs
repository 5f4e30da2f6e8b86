/*
 * Each frame, sets the object's uniform scale to the curve value at its distance from the match
 * camera. For example, a curve value of 1.5 at distance 10 gives a scale of (1.5, 1.5, 1.5).
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class ScaleIndicatorByCameraDistanceView : View
	{
		[Inject]
		public IMatchCameraService matchCameraService { get; set; }

		public AnimationCurve scaleDistanceCurve;
		
		// Update is called once per frame
		void Update ()
		{
			// Skips frames until the service has been injected.
			if (matchCameraService == null)
			{
				return;
			}

			var camPos = matchCameraService.matchCamera.transform.position;
			var vectorTmp = camPos - transform.position;
			float distance = vectorTmp.magnitude;
			float scale = scaleDistanceCurve.Evaluate(distance);
			transform.localScale = new Vector3(scale, scale, scale);
		}
	}
}
