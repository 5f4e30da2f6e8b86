/*
 * A request carries what is needed to build a game object for a model instance: the model, an
 * optional owning transform, starting visibility and position, and flags. It also has a settable
 * slot for the created object, since CreateNewGameObject is a coroutine and cannot return it.
 */
using UnityEngine;

namespace RalveZa
{
	public class CreateGameObjectRequest<T>
	{
		public T modelInstance { get; private set; }
		public Transform ownerTransform { get; private set; }
		public GameObject createdGameObject { get; set; }
		public bool initialVisibility { get; private set; }
		public Vector3 initialPosition { get; set; }
		/// <summary>
		/// Neither constructor sets this, so it starts false.
		/// </summary>
		public bool isCurrentPlayer { get; set; }
        public bool isMatchSetup { get; set; }

		public CreateGameObjectRequest(T modelInstance, bool initialVisibility = true, bool matchSetup = false)
        {
			this.modelInstance = modelInstance;
			this.initialVisibility = initialVisibility;
			// The start position defaults to (90000, 90000, 90000), and callers change it through
			// the public setter.
			this.initialPosition = Vector3.one * 90000;
			this.ownerTransform = null;
            this.isMatchSetup = matchSetup;
		}

        public CreateGameObjectRequest(T modelInstance, Transform transform, bool initialVisibility = true, bool matchSetup = false)
        {
            this.modelInstance = modelInstance;
            this.initialVisibility = initialVisibility;
            this.initialPosition =	Vector3.one * 90000;
            this.ownerTransform = transform;
            this.isMatchSetup = matchSetup;
        }
	}
}
