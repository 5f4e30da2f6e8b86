/*
 * Finds the Camera on the object named core.uiCamera the first time it is needed, caches it, and
 * exposes it as both uiCamera and ui.
 */
using UnityEngine;

namespace RalveZa {
	public class CoreCamera
	{
		static Camera _uiCamera;

		public CoreCamera ()
		{
		}

		public static Camera uiCamera
		{
			get { 
				if (_uiCamera == null) {
					_uiCamera = GameObject.Find ("core.uiCamera").GetComponent<Camera> ();
				}
				return _uiCamera;
			}
		}

		public static Camera ui { get { return uiCamera; }}
	}
}
