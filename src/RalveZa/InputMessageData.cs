using System.Collections.Generic;
using UnityEngine;
using strange.extensions.pool.api;

namespace RalveZa {
	/// <summary>
	/// Pooled payload for one input event. It goes back to the pool only when its retain count
	/// falls to zero.
	/// </summary>
	public class InputMessageData : IPoolable
	{
		public GameObject targetGameObject;
		public List<GameObject> additionalGameObjects;
		public object paramObj;

		///<summary>
		/// Used for onPress, onHover, onSelect
		/// </summary>
		public bool state;

		///<summary>
		/// Used for onScroll
		/// </summary>
		public float delta;

		///<summary>
		/// Used for onDrag
		/// </summary>
		public Vector2 delta2;

		///<summary>
		/// Is set for onDragOver, onDragOut
		/// </summary>
		public GameObject obj;

		public KeyCode key;

		public MessageDataType messageDataType;

		///<summary>
		/// Only set for gestures
		/// </summary>
		public Gesture gesture;

		protected int retainCount = 0;

		/// <summary>
		/// Set by CreateInputData on every fetch, so Release always returns to the service that
		/// issued it.
		/// </summary>
		public IInputService inputService { get; set; }

		/// <summary>
		/// Runs when the pool hands the object back out, so no values from the last event leak into
		/// the next one.
		/// </summary>
		public void Restore ()
		{
			targetGameObject = null;
			paramObj = null;
			gesture = null;

			state = false;
			delta = 0.0f;
			delta2 = Vector2.zero;
			obj = null;
			key = KeyCode.None;
		}

		/// <summary>
		/// Each Retain needs a matching Release, or the object never returns to the pool.
		/// </summary>
		public void Retain()
		{
			++retainCount;
		}
		
		/// <summary>
		/// The service returns the object to the pool only at exactly zero.
		/// </summary>
		public void Release()
		{
			--retainCount;
			if(retainCount == 0)
				inputService.ReleaseInputData(this);
		}

		public bool retain {
			get {
				return retainCount > 0;
			}
		}
	}
}
